using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Dalrazo.EF.Configuraciones
{
    /// <summary>
    /// Extensión para que el contexto de la base de datos pueda leer la conexión para la que se va a crear
    /// </summary>
    public class ExtensionDeOpcionesDeContextoBd : IDbContextOptionsExtension
    {
        /// <summary>
        /// Clase interna requerida por Entity framework
        /// </summary>
        public class ExtensionInfo : DbContextOptionsExtensionInfo
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="extension"></param>
            public ExtensionInfo([NotNull] IDbContextOptionsExtension extension) : base(extension)
            {
            }

            /// <summary>
            /// Is database provider
            /// </summary>
            public override bool IsDatabaseProvider =>false;

            /// <summary>
            /// Log fragment
            /// </summary>
            public override string LogFragment => "";

            /// <summary>
            /// Get service provider hash code
            /// </summary>
            /// <returns></returns>
            public override int GetServiceProviderHashCode() => 0;

            /// <summary>
            /// Populate debug info
            /// </summary>
            /// <param name="debugInfo"></param>
            public override void PopulateDebugInfo([NotNull] IDictionary<string, string> debugInfo) { }

            /// <summary>
            /// Should use same service provider
            /// </summary>
            /// <param name="other"></param>
            /// <returns></returns>
            public override bool ShouldUseSameServiceProvider(DbContextOptionsExtensionInfo other) => other is ExtensionInfo;

        }

        /// <summary>
        /// EF expects Info to return the same instance each time, so it is created once.
        /// </summary>
        private readonly ExtensionInfo info;

        /// <summary>
        /// Constructor
        /// </summary>
        public ExtensionDeOpcionesDeContextoBd()
        {
            // Info keeps a reference to this extension, as its base class requires.
            info = new ExtensionInfo(this);
        }

        /// <summary>
        /// Info
        /// </summary>
        public DbContextOptionsExtensionInfo Info => info;

        /// <summary>
        /// Apply services
        /// </summary>
        /// <param name="services"></param>
        public void ApplyServices(Microsoft.Extensions.DependencyInjection.IServiceCollection services)
        {
            
        }

        /// <summary>
        /// Controlador a inyectar
        /// </summary>
        public Bd.Modelos.ControladorBD Controlador { get; set; }

        /// <summary>
        /// Validate
        /// </summary>
        /// <param name="options"></param>
        public void Validate(IDbContextOptions options) { }
    }
}
