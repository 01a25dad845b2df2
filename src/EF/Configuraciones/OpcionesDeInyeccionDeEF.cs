using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using Oracle.EntityFrameworkCore;
using Dalrazo.Bd.Modelos;
using Dalrazo.Bd.Servicios;
using Dalrazo.EF.Servicios;
using Dalrazo.Inyecciones.Configuraciones;

namespace Dalrazo.EF.Configuraciones
{
    /// <summary>
    /// Configuraciones de EFCore que se utilizarán para la inyección de dependencias de los servicios de datos
    /// </summary>
    public partial class OpcionesDeInyeccionDeEF : IOpcionesDeInyeccion, IOpcionesConfigurables<OpcionesDeInyeccionDeEF.IConfiguracion>
    {
        //Definición de una interface para las opciones
        ///<summary>
        /// Interface común para todas las configuraciones
        /// </summary>
        public interface IConfiguracion
        {
            /// <summary>
            /// Configura el uso de EF en la colección de servicios
            /// </summary>
            /// <param name="p_servicios">La colección de servicios</param>
            void Configura(IServiceCollection p_servicios);
        }

        ///<summary>
        /// Configuración para un tipo de contexto de BD
        /// </summary>
        /// <typeparam name="T">El tipo del DbContext</typeparam>
        public interface IConfiguracion<T> : IConfiguracion where T : DbContext
        {
        }

        //Añadimos configuraciones utilizando el uso de un tipo genérico del contexto de BD
        private class Configuracion<T> : IConfiguracion<T>
            where T: DbContext
        {
            /// <summary>
            /// It may be null when Incluye is called without an identifier, and it is passed
            /// unchanged to DameConexion.
            /// </summary>
            private readonly string identificador;
            public Configuracion(string p_identificador)
            {
                identificador = p_identificador;
            }
            /// <inheritdoc/>
            public void Configura(IServiceCollection p_servicios)
            {
                // The options are built per context instance from the container, so the connection
                // is looked up when the context is created and not at registration.
                p_servicios.AddDbContext<T>((IServiceProvider p_proveedorServicios, DbContextOptionsBuilder p_opciones) =>
                {
                    //Recuperamos la conexión que se está queriendo crear
                    var servicioDeConexiones = p_proveedorServicios.GetRequiredService<IProveedorDeConexion>();
                    // If the identifier is unknown and this returns null, the next line fails.
                    var conexion = servicioDeConexiones.DameConexion(identificador);
                    //Pasamos el controlador al contexto de EF para que configure las llamadas convenientes
                    ((IDbContextOptionsBuilderInfrastructure)p_opciones).AddOrUpdateExtension(new ExtensionDeOpcionesDeContextoBd { Controlador = conexion.Controlador });
                    switch (conexion.Controlador)
                    {
                        case ControladorBD.Oracle:
                            // Oracle SQL is generated in the Oracle 19 compatibility mode, the oldest the provider offers.
                            p_opciones.UseOracle(conexion.Conexion, options => options.UseOracleSQLCompatibility(OracleSQLCompatibility.DatabaseVersion19));
                            break;
                        case ControladorBD.SqlLite:
                            p_opciones.UseSqlite(conexion.Conexion);
                            break;
                        default:
                            // Only Oracle and SQLite are accepted; any other controller fails when
                            // the context is created.
                            throw new NotImplementedException();
                    }
                });

                // Lets code that asks for the base DbContext receive the same scoped instance as
                // T.
                p_servicios.AddScoped<DbContext, T>(s => s.GetRequiredService<T>());
                // One context provider per included type is registered, so the unit of work
                // factory can pick one by connection identifier.
                p_servicios.AddScoped<IProveedorDeContexto>(s => new ProveedorDeContexto<T>(identificador, s));
            }
        }

        /// <summary>
        /// Runs every pending configuration, in the order it was included.
        /// </summary>
        internal void Configura(IServiceCollection p_servicios)
        {
            p_servicios.AddScoped<ProveedorDeUnidadesDeTrabajoBase, ProveedorDeUnidadesDeTrabajoEF>();
            foreach (var conf in configuraciones)
            {
                conf.Configura(p_servicios);
            }
        }

        IList<IConfiguracion> IOpcionesConfigurables<IConfiguracion>.Configuraciones => configuraciones;
        private IList<IConfiguracion> configuraciones = new List<IConfiguracion>();

        //Interface de las opciones
        /// <summary>
        /// Quita la conexión a EFCore para el contexto especificado
        /// </summary>
        /// <typeparam name="T">El tipo del DbContext</typeparam>
        public void Quita<T>() where T: DbContext
        {
            // Materialised into a list first, because the collection cannot change while it is
            // being enumerated.
            var aQuitar = configuraciones.Where(c => c is IConfiguracion<T>).ToList();
            foreach (var c in aQuitar)
            {
                configuraciones.Remove(c);
            }
        }

        /// <summary>
        /// Añade el uso de EFCore a la colección de servicios
        /// </summary>
        /// <typeparam name="T">El tipo de los DbContext que usará EFCore</typeparam>
        /// <param name="p_identificadorDeConexion">El identificador de conexión</param>
        public void Incluye<T>(string p_identificadorDeConexion=null) where T: DbContext
        {
            // Calling this twice for the same T adds two configurations and registers the context
            // twice.
            configuraciones.Add(new Configuracion<T>(p_identificadorDeConexion));
        }

    }
}
