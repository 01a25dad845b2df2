namespace Dalrazo.Filtros
{
    /// <summary>
    /// Sentido de una ordenación
    /// </summary>
    public enum TipoOrdenacion
    {
        /// <summary>
        /// Ascendente
        /// </summary>
        Asc,
        /// <summary>
        /// Descendente
        /// </summary>
        Desc
    }
}
