/*
 * Checks how ConfiguraEF registers ContextoPrueba: which provider and configurator it picks from
 * the connection's controller, how a null identifier is matched, that Quita cancels Incluye, and
 * that an unknown controller fails only when the context is resolved.
 */
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Oracle.ManagedDataAccess.Client;
using Xunit;
using Dalrazo.Bd.Modelos;
using Dalrazo.EF.Servicios;
using Dalrazo.Inyecciones.Configuraciones;

namespace Dalrazo.Tests
{
    public class PruebasDeConfiguracion : Montaje
    {
        [Fact]
        public void ContextoSqliteSeResuelveEnElAmbitoConSuConfigurador()
        {
            var ambito = Crea("bd", Sqlite("bd"));

            var contexto = ambito.ServiceProvider.GetRequiredService<ContextoPrueba>();

            // The context is also expected to be the scope's DbContext, as the same instance.
            Assert.Same(contexto, ambito.ServiceProvider.GetRequiredService<DbContext>());
            Assert.True(contexto.Database.IsSqlite());
            Assert.Equal("PERSONAS", contexto.Model.FindEntityType(typeof(Persona)).GetTableName());
        }

        [Fact]
        public void ContextoOracleUsaElProveedorYElConfiguradorDeOracle()
        {
            // The Oracle connection is never opened; ToQueryString only generates SQL, so no
            // server is reached.
            var oracle = new ConexionBD { Identificador = "ora", Controlador = ControladorBD.Oracle, Conexion = new OracleConnection("User Id=prueba;Data Source=localhost:1521/PRUEBA") };
            var contexto = Crea("ora", oracle).ServiceProvider.GetRequiredService<ContextoPrueba>();

            var sql = contexto.Personas.Where(p => p.Edad > 1).ToQueryString();

            Assert.Equal("Oracle.EntityFrameworkCore", contexto.Database.ProviderName);
            Assert.Contains("\"PERSONAS_ORA\"", sql);
        }

        [Fact]
        public void EFDevuelveLasMismasOpcionesYQuitaEvitaElRegistro()
        {
            var opciones = new ProveedorDeOpcionesDeInyeccion();
            opciones.EF().Incluye<ContextoPrueba>("bd");
            opciones.EF().Quita<ContextoPrueba>();
            var servicios = new ServiceCollection();

            servicios.ConfiguraEF(opciones);

            // Both EF() calls return the same instance, which is what lets Incluye and Quita, made
            // through separate EF() calls, act on one set of options.
            Assert.Same(opciones.EF(), opciones.EF());
            Assert.DoesNotContain(servicios, s => s.ServiceType == typeof(ContextoPrueba) || s.ServiceType == typeof(IProveedorDeContexto));
        }

        [Fact]
        public void IncluyeSinIdentificadorUsaLaConexionSinIdentificador()
        {
            var conexion = Sqlite(null);

            // The null-identifier connection is listed second: FirstOrDefault compares each
            // Identificador with null, so "otra" is skipped and the second connection is chosen.
            var contexto = Crea(null, Sqlite("otra"), conexion).ServiceProvider.GetRequiredService<ContextoPrueba>();

            Assert.Same(conexion.Conexion, contexto.Database.GetDbConnection());
        }

        [Fact]
        public void ControladorDesconocidoFallaAlCrearElContexto()
        {
            var conexion = Sqlite("bd");
            // 99 is not a defined member of ControladorBD; Crea still succeeds and the failure is
            // expected only when the context is resolved.
            conexion.Controlador = (ControladorBD)99;

            var ambito = Crea("bd", conexion);

            Assert.Throws<NotImplementedException>(() => ambito.ServiceProvider.GetRequiredService<ContextoPrueba>());
        }
    }
}
