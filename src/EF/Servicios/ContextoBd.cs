using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.Extensions.Logging;
using Dalrazo.EF.Configuraciones;

namespace Dalrazo.EF.Servicios
{
    /// <summary>
    /// Contexto de la base de datos
    /// </summary>
    /// <typeparam name="TContexto">El tipo contexto actual</typeparam>
    public class ContextoBd<TContexto> : DbContext where TContexto : DbContext
    {
        /// <summary>
        /// Every configurator registered for this context type, across all database controllers.
        /// </summary>
        private readonly IEnumerable<IConfiguradorDeContextoBd<TContexto>> configuradores;
        private readonly Bd.Modelos.ControladorBD controlador;

        /// <summary>
        /// Crea un contexto de la base de datos con los configuradores y servicios especificados
        /// </summary>
        /// <param name="p_opciones"></param>
        /// <param name="p_configuradores"></param>
        public ContextoBd(DbContextOptions<TContexto> p_opciones, IEnumerable<IConfiguradorDeContextoBd<TContexto>> p_configuradores) : base(p_opciones)
        { 
            configuradores = p_configuradores;
            
            // The extension is added when the options are built and carries the controller of this
            // connection.
            var opcionesExtendidas = p_opciones.FindExtension<ExtensionDeOpcionesDeContextoBd>();
            controlador = opcionesExtendidas.Controlador;
        }

        /// <inheritdoc/>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            foreach (var configurador in configuradores)
            {
                // Only configurators for this context's controller are applied, so Oracle and
                // SQLite mappings can differ for the same context type.
                if (configurador.Controlador != controlador) continue;
                configurador.Configurar(modelBuilder);
            }
        }

        /// <inheritdoc/>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            base.OnConfiguring(optionsBuilder);
            // EF logs at Debug level to Trace. Parameter values are kept out of the log.
            optionsBuilder.LogTo(s => Trace.WriteLine(s), LogLevel.Debug).EnableSensitiveDataLogging(false);

        }
    }
}
