using System;
using System.Collections.Generic;

namespace Dalrazo.Inyecciones.Configuraciones
{
    /// <summary>
    /// Guarda las opciones de la inyección de dependencias por su tipo
    /// </summary>
    public class ProveedorDeOpcionesDeInyeccion
    {
        private readonly Dictionary<Type, IOpcionesDeInyeccion> opciones = new Dictionary<Type, IOpcionesDeInyeccion>();

        /// <summary>
        /// Devuelve las opciones del tipo especificado
        /// </summary>
        /// <typeparam name="T">El tipo de las opciones</typeparam>
        /// <returns>Las opciones o null si no se han asignado</returns>
        public T Dame<T>() where T : class, IOpcionesDeInyeccion
        {
            return opciones.TryGetValue(typeof(T), out var l_opciones) ? (T)l_opciones : null;
        }

        /// <summary>
        /// Asigna las opciones del tipo especificado
        /// </summary>
        /// <typeparam name="T">El tipo de las opciones</typeparam>
        /// <param name="p_opciones">Las opciones</param>
        public void Asigna<T>(T p_opciones) where T : class, IOpcionesDeInyeccion
        {
            opciones[typeof(T)] = p_opciones;
        }
    }
}
