namespace Dalrazo.Filtros
{
    /// <summary>
    /// Nodo de filtro que compara un miembro con un patrón como LIKE de SQL
    /// </summary>
    public class NodoFiltroPatron
    {
        /// <summary>
        /// El nombre del miembro
        /// </summary>
        public string Propiedad { get; set; }

        /// <summary>
        /// El patrón: % cualquier secuencia de caracteres, _ un carácter
        /// </summary>
        public string Texto { get; set; }
    }
}
