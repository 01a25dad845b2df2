using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Dalrazo.EF.Servicios
{
    /// <summary>
    /// Proveedor de contexto que utiliza los servicios del contenedor de inyección de dependencias
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ProveedorDeContexto<T> : IProveedorDeContexto where T: DbContext
    {
        /// <summary>
        /// The scoped provider, so each call resolves the context of the current scope.
        /// </summary>
        private readonly IServiceProvider servicios;
        /// <inheritdoc/>
        public string IdentificadorConexion { get; }

        /// <summary>
        /// Construye un proceedor de contexto con el identificador de conexion y los servicios especificados
        /// </summary>
        /// <param name="p_identificadorConexion">El identificador</param>
        /// <param name="p_servicios">Los servicios</param>
        public ProveedorDeContexto(string p_identificadorConexion, IServiceProvider p_servicios)
        {
            IdentificadorConexion = p_identificadorConexion;
            servicios = p_servicios;
        }

        /// <inheritdoc/>
        public DbContext DameContexto()
        {
            // Resolves the context from the container and does not create a new one, so repeated
            // calls in one scope return the same context.
            return servicios.GetRequiredService<T>();
        }
    }
}
