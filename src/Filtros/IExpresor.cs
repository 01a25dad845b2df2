using System;
using System.Linq.Expressions;

namespace Dalrazo.Filtros
{
    /// <summary>
    /// Interface para los expresores que convierten un nodo de filtro en una expresión
    /// </summary>
    public interface IExpresor
    {
        /// <summary>
        /// La expresión del miembro sobre el que se filtra
        /// </summary>
        Expression Propiedad { get; set; }

        /// <summary>
        /// Convierte el texto del nodo en un valor del tipo del miembro
        /// </summary>
        Delegate Convertidor { get; set; }

        /// <summary>
        /// La expresión resultante de la última visita
        /// </summary>
        Expression Expr { get; }

        /// <summary>
        /// Genera la expresión del nodo especificado
        /// </summary>
        /// <param name="p_nodo">El nodo</param>
        void Visita(NodoFiltroPatron p_nodo);
    }
}
