using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace Dalrazo.Filtros
{
    /// <summary>
    /// Extensiones de ordenaciones para en memoria sobre EF
    /// </summary>
    public static class OrdenacionExtensiones
    {

        /// <summary>
        /// One resolved sort criterion: the member name, its direction and a selector boxed to
        /// object.
        /// </summary>
        private class Criterio<TObjeto>
        {
            public string Nombre { get; set; }
            public TipoOrdenacion Tipo { get; set; }
            public Expression<Func<TObjeto, Object>> Func { get; set; }
        }

        private static Criterio<TObjeto> ResuelveCriterio<TObjeto>(Orden p_criterio)
        {
            //Construimos el expresor del criterio actual
            var param = Expression.Parameter(typeof(TObjeto));
            // The selector body is built from the member name, so an unknown name fails here,
            // before any query runs.
            var body = Ordenacion.GeneraExpressionMiembro<TObjeto>(param, p_criterio.Nombre);
            // Boxing to object lets every criterion share one selector type whatever the member
            // type is.
            var conversion = Expression.Convert(body, typeof(object));
            var selector = Expression.Lambda<Func<TObjeto, Object>>(conversion, param);
            return new Criterio<TObjeto>() { Nombre = p_criterio.Nombre, Tipo = p_criterio.Tipo, Func = selector };
        }

        /// <summary>
        /// Realiza una ordenacion de una query en memoria
        /// </summary>
        /// <param name="p_ordenacion">La ordenación que expresa todos los criterios de ordenación</param>
        /// <param name="p_elementos">El IQueryable</param>
        /// <returns>El IQueryable ordenado</returns>
        public static IQueryable<TObjeto> Ordenar<TObjeto>(this Ordenacion p_ordenacion, IQueryable<TObjeto> p_elementos)
        {
            // With no criteria the query is returned unordered, not wrapped in an empty ordering.
            if (p_ordenacion.Criterios.Length == 0) return p_elementos;

            //Resolvemos las funciones para ordenar cado criterio
            var criterios = p_ordenacion.Criterios.Select(ResuelveCriterio<TObjeto>).ToArray();
            // The first criterion must use OrderBy; the ThenBy calls below only work on an already
            // ordered query.
            var criterio = criterios[0];

            IOrderedQueryable<TObjeto> consulta = criterio.Tipo switch
            {

                TipoOrdenacion.Asc => p_elementos.OrderBy(criterio.Func),
                TipoOrdenacion.Desc => p_elementos.OrderByDescending(criterio.Func),
                _ => throw new NotSupportedException()
            };

            // Starts at index 1 because criterion 0 was applied above; the order of the array is
            // the sort priority.
            for (int i = 1; i < criterios.Length; i++)
            {
                criterio = criterios[i];
                consulta = criterio.Tipo switch
                {
                    TipoOrdenacion.Asc => consulta.ThenBy(criterio.Func),
                    TipoOrdenacion.Desc => consulta.ThenByDescending(criterio.Func),
                    _ => throw new NotSupportedException()
                };
            }

            return consulta;
        }
    }
}
