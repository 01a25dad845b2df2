/*
 * Registers EF services into a service collection through an OpcionesDeInyeccionDeEF object, given
 * directly or taken from a ProveedorDeOpcionesDeInyeccion; the options object does the
 * registration itself in Configura.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Inyecciones.Configuraciones;

namespace Dalrazo.EF.Configuraciones
{
   public static class ConfiguracionDeEF
   {
      #region Métodos de Extensión
      public static void ConfiguraEF
      (
         this IServiceCollection p_servicios,
         OpcionesDeInyeccionDeEF p_opciones
      )
      {
         p_opciones.Configura(p_servicios);
      }
      public static void ConfiguraEF
      (
         this IServiceCollection p_servicios,
         ProveedorDeOpcionesDeInyeccion p_opciones
      )
      {
         ConfiguraEF(p_servicios, p_opciones.EF());
      }
      public static OpcionesDeInyeccionDeEF EF
      (
         this ProveedorDeOpcionesDeInyeccion p_proveedor
      )
      {
         var l_opciones = p_proveedor.Dame<OpcionesDeInyeccionDeEF>();
         // With no EF options found, a default instance is created and stored in the provider
         // before being returned.
         if (l_opciones == null)
         {
            l_opciones = new OpcionesDeInyeccionDeEF();
            p_proveedor.Asigna(l_opciones);
         }
         return l_opciones;
      }
      #endregion
   }
}
