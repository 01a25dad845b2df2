using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Modelos;
using Bd = Dalrazo.Bd.Servicios;
using EF = Dalrazo.EF.Servicios;
using Dalrazo.EF.Configuraciones;

namespace Dalrazo.Inyecciones.Configuraciones
{
    /// <summary>
    /// Métodos de extensión para ConfiguradoresDeBaseDeDatos
    /// </summary>
    public static class ConfiguracionDeEF
    {
        /// <summary>
        /// Configura Dalrazo para que utilice EFCore 
        /// </summary>
        /// <param name="p_servicios">La colección de servicios de la aplicación</param>
        /// <param name="p_opciones">Las opciones de configuración de EFCore</param>
        /// <seealso cref="OpcionesDeInyeccionDeEF" />
        public static void ConfiguraEF(this IServiceCollection p_servicios, OpcionesDeInyeccionDeEF p_opciones)
        {
            p_opciones.Configura(p_servicios);
        }

        /// <summary>
        /// Configura Dalrazo para que utilice EFCore 
        /// </summary>
        /// <param name="p_servicios">La colección de servicios de la aplicación</param>
        public static void ConfiguraEF(this IServiceCollection p_servicios, ProveedorDeOpcionesDeInyeccion p_opciones)
        {
            // Uses the EF options from the provider, creating empty ones if none exist yet.
            p_servicios.ConfiguraEF(p_opciones.EF());
        }

        /// <summary>
        /// Recupera las opciones EF del proveedor o las añade si no existen
        /// </summary>
        /// <param name="p_proveedor">El proveedor de opciones de la inyección</param>
        /// <returns>Las opciones de EF</returns>
        public static OpcionesDeInyeccionDeEF EF(this ProveedorDeOpcionesDeInyeccion p_proveedor)
        {
            // Get-or-create, so every caller shares a single options instance per provider.
            var opciones = p_proveedor.Dame<OpcionesDeInyeccionDeEF>();
            if (opciones is null)
            {
                opciones = new OpcionesDeInyeccionDeEF();
                // Stored so that later calls to EF return this same instance.
                p_proveedor.Asigna(opciones);
            }

            return opciones;
        }
    }
}
