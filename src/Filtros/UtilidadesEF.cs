using System.Linq;

namespace Dalrazo.Filtros
{
    /// <summary>
    /// Estensiones para el tratamiento de filtros en memoria
    /// </summary>
    public static class UtilidadesEF
    {
        /// <summary>
        /// Aplica el filtro de condiciones especificado a la consulta actual
        /// </summary>
        /// <param name="p_consulta">la consulta</param>
        /// <param name="p_filtros">El filtro de condiciones</param>
        /// <returns>La consulta con las condiciones aplicadas</returns>
        public static IQueryable<T> AplicaFiltro<T>(this IQueryable<T> p_consulta, Condicion p_filtros)
        {
            // A null filter means no filter; the query is returned unchanged.
            if (p_filtros is null) return p_consulta;

            // ExpresorEF is used here so that pattern nodes become LIKE calls that EF can
            // translate.
            return p_filtros.Filtrar<T, ExpresorEF>(p_consulta);
        }

        /// <summary>
        /// Aplica el filtro de ordenaciones especificado a la consulta actual
        /// </summary>
        /// <param name="p_consulta">la consulta</param>
        /// <param name="p_ordenaciones">El filtro de ordenaciones</param>
        /// <returns>La consulta con las ordenaciones aplicadas</returns>
        public static IQueryable<T> AplicaOrdenacion<T>(this IQueryable<T> p_consulta, Ordenacion p_ordenaciones)
        {
            // A null ordering leaves the query in its current order.
            if (p_ordenaciones is null) return p_consulta;

            return p_ordenaciones.Ordenar(p_consulta);
        }

        /// <summary>
        /// Aplica el filtro de paginación especificado a la consulta actual
        /// </summary>
        /// <param name="p_consulta">la consulta</param>
        /// <param name="p_pagina">La página</param>
        /// <param name="p_elementos">Los elementos por página</param>
        /// <returns>La consulta con la paginación aplicada</returns>
        public static IQueryable<T> AplicaPaginacion<T>(this IQueryable<T> p_consulta, int? p_pagina, int? p_elementos)
        {
            // Paging only applies when a page size is given; a null size returns every row.
            if (p_elementos is null) return p_consulta;
            int elementosPorPagina = p_elementos.Value;
            int pagina = 1;
            // A null page means the first page; pages are numbered from 1.
            if (p_pagina.HasValue) pagina = p_pagina.Value;
            // Skips the earlier pages, for example size 20 and page 3 skips 40 and takes 20. Page
            // 0 or less gives a negative skip.
            return p_consulta.Skip(elementosPorPagina * (pagina - 1)).Take(elementosPorPagina);
        }

        /// <summary>
        /// Aplica el los filtros de filtrado, ordenación y paginación especificados a la consulta actual
        /// </summary>
        /// <param name="p_consulta">la consulta</param>
        /// <param name="p_filtros">El filtro de filtrado</param>
        /// <param name="p_ordenaciones">El filtro de ordenación</param>
        /// <param name="p_pagina">La página</param>
        /// <param name="p_elementos">Los elementos por página</param>
        /// <returns>La consulta con las condiciones aplicadas</returns>
        public static IQueryable<T> Aplica<T>(this IQueryable<T> p_consulta, Condicion p_filtros, Ordenacion p_ordenaciones, int? p_pagina, int? p_elementos)
        {

            // The order is filter, then sort, then page, so Skip and Take run on filtered and
            // ordered rows.
            return p_consulta.AplicaFiltro(p_filtros).AplicaOrdenacion(p_ordenaciones).AplicaPaginacion(p_pagina, p_elementos);
        }
    }
}
