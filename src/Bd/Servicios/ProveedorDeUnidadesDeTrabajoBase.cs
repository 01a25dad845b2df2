namespace Dalrazo.Bd.Servicios
{
    /// <summary>
    /// Clase base para los proveedores de unidades de trabajo
    /// </summary>
    public abstract class ProveedorDeUnidadesDeTrabajoBase
    {
        /// <summary>
        /// Devuelve una unidad de trabajo para la conexión especificada
        /// </summary>
        /// <param name="p_identificadorDeConexion">El identificador de conexión</param>
        /// <returns>La unidad de trabajo o null si la conexión no existe</returns>
        public IUnidadDeTrabajo DameUnidadDeTrabajo(string p_identificadorDeConexion)
        {
            return CreaUnidadDeTrabajo(p_identificadorDeConexion);
        }

        /// <summary>
        /// Crea una unidad de trabajo para la conexión especificada
        /// </summary>
        /// <param name="p_identificadorDeConexion">El identificador de conexión</param>
        /// <returns>La unidad de trabajo o null si la conexión no existe</returns>
        protected abstract IUnidadDeTrabajo CreaUnidadDeTrabajo(string p_identificadorDeConexion);
    }
}
