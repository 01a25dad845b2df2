using System.Linq.Expressions;

namespace Dalrazo.Filtros
{
    /// <summary>
    /// Ordenación formada por varios criterios, por orden de prioridad
    /// </summary>
    public class Ordenacion
    {
        /// <summary>
        /// Los criterios de ordenación
        /// </summary>
        public Orden[] Criterios { get; set; } = new Orden[0];

        /// <summary>
        /// Genera el acceso al miembro especificado sobre el parámetro
        /// </summary>
        /// <typeparam name="TObjeto">El tipo del objeto</typeparam>
        /// <param name="p_parametro">El parámetro de la expresión</param>
        /// <param name="p_nombre">El nombre del miembro</param>
        /// <returns>La expresión de acceso al miembro</returns>
        public static Expression GeneraExpressionMiembro<TObjeto>(ParameterExpression p_parametro, string p_nombre)
        {
            // Lanza ArgumentException si TObjeto no tiene el miembro.
            return Expression.PropertyOrField(p_parametro, p_nombre);
        }
    }
}
