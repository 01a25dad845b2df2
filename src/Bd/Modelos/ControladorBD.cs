namespace Dalrazo.Bd.Modelos
{
    /// <summary>
    /// Controladores de base de datos admitidos
    /// </summary>
    public enum ControladorBD
    {
        /// <summary>
        /// Oracle
        /// </summary>
        Oracle,
        /// <summary>
        /// SQLite
        /// </summary>
        SqlLite
    }
}
