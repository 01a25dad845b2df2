using System;
using System.Linq.Expressions;

namespace Dalrazo.Filtros
{
    /// <summary>
    /// Condición de filtrado: se deben cumplir todos sus nodos
    /// </summary>
    public class Condicion
    {
        /// <summary>
        /// Los nodos de la condición
        /// </summary>
        public NodoFiltroPatron[] Nodos { get; set; } = new NodoFiltroPatron[0];

        /// <summary>
        /// Genera la expresión de la condición con el expresor especificado
        /// </summary>
        /// <typeparam name="TObjeto">El tipo de los objetos a filtrar</typeparam>
        /// <typeparam name="TExpresor">El expresor que genera la expresión de cada nodo</typeparam>
        /// <returns>El predicado de la condición</returns>
        public Expression<Func<TObjeto, bool>> DameExpresion<TObjeto, TExpresor>() where TExpresor : IExpresor, new()
        {
            var parametro = Expression.Parameter(typeof(TObjeto));
            Expression cuerpo = null;
            foreach (var nodo in Nodos)
            {
                var expresor = new TExpresor();
                expresor.Propiedad = Ordenacion.GeneraExpressionMiembro<TObjeto>(parametro, nodo.Propiedad);
                var tipo = expresor.Propiedad.Type;
                expresor.Convertidor = new Func<string, object>(t => Convert.ChangeType(t, tipo));
                expresor.Visita(nodo);
                cuerpo = cuerpo is null ? expresor.Expr : Expression.AndAlso(cuerpo, expresor.Expr);
            }
            return Expression.Lambda<Func<TObjeto, bool>>(cuerpo ?? Expression.Constant(true), parametro);
        }
    }
}
