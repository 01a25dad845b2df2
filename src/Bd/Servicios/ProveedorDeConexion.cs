using System.Collections.Generic;
using System.Linq;
using Dalrazo.Bd.Modelos;

namespace Dalrazo.Bd.Servicios
{
    /// <summary>
    /// Proveedor de las conexiones de la aplicación
    /// </summary>
    public class ProveedorDeConexion : IProveedorDeConexion
    {
        private readonly IEnumerable<ConexionBD> conexiones;

        /// <summary>
        /// Construye un proveedor con las conexiones especificadas
        /// </summary>
        /// <param name="p_conexiones">Las conexiones de la aplicación</param>
        public ProveedorDeConexion(IEnumerable<ConexionBD> p_conexiones)
        {
            conexiones = p_conexiones;
        }

        /// <inheritdoc/>
        public ConexionBD DameConexion(string p_identificador)
        {
            return conexiones.FirstOrDefault(c => c.Identificador == p_identificador);
        }
    }
}
