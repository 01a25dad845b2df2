using System.Linq;
using System.Linq.Expressions;

namespace Dalrazo.Filtros
{
    /// <summary>
    /// Extensiones de condiciones para IQueryable
    /// </summary>
    public static class CondicionExtensiones
    {

        /// <summary>
        /// Realiza un filtrado sobre un query en memoria utilizando las condiciones
        /// </summary>
        /// <param name="p_condicion">La condición del filtrado</param>
        /// <param name="p_elementos">El IQueryable</param>
        /// <returns>El IQueryable filtrado</returns>
        public static IQueryable<TObjeto> Filtrar<TObjeto>(this Condicion p_condicion, IQueryable<TObjeto> p_elementos)
        {
            // Delegates to the overload with the default Expresor, so this path builds the
            // predicate with the base expresor rather than ExpresorEF.
            return p_condicion.Filtrar<TObjeto, Expresor>(p_elementos);
        }

        /// <summary>
        /// Realiza un filtrado sobre un query en memoria utilizando las condiciones y el expresor especificados
        /// </summary>
        /// <param name="p_condicion">La condición del filtrado</param>
        /// <param name="p_elementos">El IQueryable</param>
        /// <returns>El IQueryable filtrado</returns>
        public static IQueryable<TObjeto> Filtrar<TObjeto, TExpresor>(this Condicion p_condicion, IQueryable<TObjeto> p_elementos) where TExpresor : IExpresor, new()
        {
            // The condition is turned into an expression tree and passed to Where, so filtering is
            // composed into the query and runs when the query is enumerated.
            return p_elementos.Where(p_condicion.DameExpresion<TObjeto, TExpresor>());
        }
    }
}
