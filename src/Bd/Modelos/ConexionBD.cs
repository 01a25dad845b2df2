using System.Data.Common;

namespace Dalrazo.Bd.Modelos
{
    /// <summary>
    /// Conexión de la aplicación a una base de datos
    /// </summary>
    public class ConexionBD
    {
        /// <summary>
        /// El identificador de la conexión
        /// </summary>
        public string Identificador { get; set; }

        /// <summary>
        /// El controlador de la base de datos
        /// </summary>
        public ControladorBD Controlador { get; set; }

        /// <summary>
        /// La conexión ADO.NET
        /// </summary>
        public DbConnection Conexion { get; set; }
    }
}
