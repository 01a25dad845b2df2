namespace Dalrazo.Inyecciones.Configuraciones
{
    /// <summary>
    /// Interface común para las opciones de la inyección de dependencias
    /// </summary>
    public interface IOpcionesDeInyeccion
    {
    }
}
