using System.Collections.Generic;

namespace Dalrazo.Inyecciones.Configuraciones
{
    /// <summary>
    /// Interface para las opciones que guardan configuraciones
    /// </summary>
    /// <typeparam name="TConfiguracion">El tipo de las configuraciones</typeparam>
    public interface IOpcionesConfigurables<TConfiguracion>
    {
        /// <summary>
        /// Las configuraciones incluidas
        /// </summary>
        IList<TConfiguracion> Configuraciones { get; }
    }
}
