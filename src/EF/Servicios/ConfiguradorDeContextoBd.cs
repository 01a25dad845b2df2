using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Oracle.EntityFrameworkCore;
using Oracle.EntityFrameworkCore.Infrastructure;

namespace Dalrazo.EF.Servicios
{
    /// <summary>
    /// Clase base para configuradores de modelo para Entity Framework
    /// </summary>
    /// <typeparam name="TContexto">El tipo de contexto de Entity framework</typeparam>
    /// <typeparam name="TEntidad">El tipo de la entidad de Entity Framework</typeparam>
    public abstract class ConfiguradorDeContextoBd<TContexto, TEntidad> : IConfiguradorDeContextoBd<TContexto>, IEntityTypeConfiguration<TEntidad>
        where TContexto : DbContext where TEntidad : class
    {
        /// <summary>
        /// El controlador de la base de datos para este configurador de contexto
        /// </summary>
        public abstract Bd.Modelos.ControladorBD Controlador {get;}

        /// <inheritdoc/>
        public void Configurar(ModelBuilder p_modelBuilder)
        {
            // Registers this instance as the IEntityTypeConfiguration, so the Configure method
            // below runs for TEntidad.
            p_modelBuilder.ApplyConfiguration(this);
        }

        /// <summary>
        /// Configura el modelo para la entidad para el contexto especificado
        /// </summary>
        /// <param name="builder">El construidor de configuración</param>
        public abstract void Configure(EntityTypeBuilder<TEntidad> builder);
    }
}
