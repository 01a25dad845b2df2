using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;

namespace Dalrazo.Filtros
{
    /// <summary>
    /// Expresor para filtrar en memoria
    /// </summary>
    public class Expresor : IExpresor
    {
        /// <inheritdoc/>
        public Expression Propiedad { get; set; }

        /// <inheritdoc/>
        public Delegate Convertidor { get; set; }

        /// <inheritdoc/>
        public Expression Expr { get; protected set; }

        /// <inheritdoc/>
        public virtual void Visita(NodoFiltroPatron p_nodo)
        {
            // El patrón se traduce a una expresión regular que debe cubrir todo el valor.
            var patron = Convertidor.DynamicInvoke(p_nodo.Texto).ToString();
            var regex = "^" + string.Concat(patron.Select(c => c == '%' ? ".*" : c == '_' ? "." : Regex.Escape(c.ToString()))) + "$";
            var isMatch = typeof(Regex).GetMethod(nameof(Regex.IsMatch), new[] { typeof(string), typeof(string), typeof(RegexOptions) });
            Expr = Expression.Call(isMatch, Propiedad, Expression.Constant(regex), Expression.Constant(RegexOptions.Singleline));
        }
    }
}
