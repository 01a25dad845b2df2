using Dalrazo.Bd.Modelos;

namespace Dalrazo.Bd.Servicios
{
    /// <summary>
    /// Interface para los proveedores de conexiones
    /// </summary>
    public interface IProveedorDeConexion
    {
        /// <summary>
        /// Devuelve la conexión con el identificador especificado
        /// </summary>
        /// <param name="p_identificador">El identificador de la conexión</param>
        /// <returns>La conexión o null si no existe</returns>
        ConexionBD DameConexion(string p_identificador);
    }
}
