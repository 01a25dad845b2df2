using Microsoft.EntityFrameworkCore;

namespace Dalrazo.EF.Servicios
{
    /// <summary>
    /// Intterface para los proveedores de contexto de EF
    /// </summary>
    public interface IProveedorDeContexto
    {
        /// <summary>
        /// La declarado un IdentificadorConexion para mantener compatibilidad
        /// </summary>
        string IdentificadorConexion { get; }
        /// <summary>
        /// Crea y devuelve un contexto de la base de datos
        /// </summary>
        /// <returns>El contexto de la base de datos</returns>
        DbContext DameContexto();
    }
}
