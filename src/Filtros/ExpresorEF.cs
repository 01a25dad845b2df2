/*
 * Specializes the filter expression builder so that pattern nodes become calls to EF's Like
 * function, which EF turns into a LIKE in the query.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using Microsoft.EntityFrameworkCore;

namespace Dalrazo.Filtros
{
    /// <summary>
    /// Implementación para EF
    /// </summary>
    public class ExpresorEF : Expresor
    {

        public override void Visita(NodoFiltroPatron p_nodo)
        {
            // The node text goes through Convertidor before it is used as the pattern.
            object valor = Convertidor.DynamicInvoke(p_nodo.Texto);
            var like = typeof(DbFunctionsExtensions).GetMethod(nameof(DbFunctionsExtensions.Like), BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(DbFunctions), typeof(string), typeof(string) }, new ParameterModifier[0] { })!;
            // The DbFunctions instance is a converted null, because EF translates the call instead
            // of running it.
            Expr = Expression.Call(like, Expression.Convert(Expression.Constant(null), typeof(DbFunctions)), Propiedad, Expression.Constant(valor));
        }
    }
}
