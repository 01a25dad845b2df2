using Microsoft.EntityFrameworkCore;

namespace Dalrazo.EF.Servicios
{
    /// <summary>
    /// Interface para configuradores de modelo para Entity Framework
    /// </summary>
    /// <typeparam name="TContexto">El tipo de contexto de Entity framework</typeparam>
    public interface IConfiguradorDeContextoBd<TContexto> where TContexto: DbContext
    {
        /// <summary>
        /// El controlador de la base de datos para este configurador de contexto
        /// </summary>
        Bd.Modelos.ControladorBD Controlador { get; }


        /// <summary>
        /// Configura el modelo para el DbContext actual
        /// </summary>
        /// <param name="p_modelBuilder">El contruidor</param>
        void Configurar(ModelBuilder p_modelBuilder);
    }
}
