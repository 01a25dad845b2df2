using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Dalrazo.Bd.Servicios;
using System.Diagnostics.CodeAnalysis;

namespace Dalrazo.EF.Servicios
{
    /// <summary>
    /// Proveedor de unidades de trabajo EF
    /// </summary>
    public class ProveedorDeUnidadesDeTrabajoEF : ProveedorDeUnidadesDeTrabajoBase
    {
        private readonly IEnumerable<IProveedorDeContexto> proveedoresDeContexto;
        private readonly IProveedorDeConexion proveedorDeConexion;

        /// <inheritdoc/>
        public ProveedorDeUnidadesDeTrabajoEF(IEnumerable<IProveedorDeContexto> p_proveedoresDeContexto, IProveedorDeConexion p_proveedorDeConexion)
        {
            proveedoresDeContexto = p_proveedoresDeContexto;
            proveedorDeConexion = p_proveedorDeConexion;
        }

        /// <inheritdoc/>
        protected override IUnidadDeTrabajo CreaUnidadDeTrabajo(string p_identificadorDeConexion)
        {
            //Primero averiguamos si existe un contexto de base de datos registrado para esta conexión
            var proveedor = proveedoresDeContexto.FirstOrDefault(t => t.IdentificadorConexion == p_identificadorDeConexion);
            // A connection with no registered EF context falls back to a plain ADO.NET unit of
            // work.
            if (proveedor is null)
            {
                //Si no existe, utilizamos una unidad de trabajo adonet normal
                var conexion = proveedorDeConexion.DameConexion(p_identificadorDeConexion);
                // An unknown identifier gives null instead of a unit of work.
                if (conexion is null) return null;
                return new UnidadDeTrabajo(conexion.Conexion);
            }
            else 
            {
                //Si existe, utilizamos una unidad de trabajo EF
                return new UnidadDeTrabajoEF(proveedor.DameContexto());
            }
        }
    }
}
