namespace Dalrazo.Filtros
{
    /// <summary>
    /// Un criterio de ordenación
    /// </summary>
    public class Orden
    {
        /// <summary>
        /// El nombre del miembro por el que se ordena
        /// </summary>
        public string Nombre { get; set; }

        /// <summary>
        /// El sentido de la ordenación
        /// </summary>
        public TipoOrdenacion Tipo { get; set; }
    }
}
