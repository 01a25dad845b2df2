/*
 * Tests both kinds of unit of work that ProveedorDeUnidadesDeTrabajoBase hands out: an EF unit for
 * the "bd" identifier, which has a context, and an ADO.NET UnidadDeTrabajo for "ado", which has
 * only a connection. Each test calls Monta first so that ambito is set, then drives Empieza,
 * Valida and Descarta, synchronously or asynchronously. It checks what was committed, either by
 * counting through a fresh scope or by querying the NOMBRES table on the "ado" connection. A last
 * test uses the EF in-memory provider, which gives no transaction.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using Dalrazo.Bd.Modelos;
using Dalrazo.Bd.Servicios;
using Dalrazo.EF.Servicios;

namespace Dalrazo.Tests
{
    public class PruebasDeUnidadesDeTrabajo : Montaje
    {
        private IServiceScope ambito;

        /// <summary>
        /// El contexto SQLite "bd" con su esquema y una conexión "ado" sin contexto, cerrada
        /// </summary>
        private ContextoPrueba Monta()
        {
            // The "ado" connection is left closed; UnidadDeTrabajo.Empieza opens a closed
            // connection before beginning its transaction.
            ambito = Crea("bd", Sqlite("bd"), new ConexionBD { Identificador = "ado", Controlador = ControladorBD.SqlLite, Conexion = new SqliteConnection("Data Source=:memory:") });
            var contexto = ambito.ServiceProvider.GetRequiredService<ContextoPrueba>();
            contexto.Database.EnsureCreated();
            return contexto;
        }

        private IUnidadDeTrabajo Unidad(string p_identificador) => ambito.ServiceProvider.GetRequiredService<ProveedorDeUnidadesDeTrabajoBase>().DameUnidadDeTrabajo(p_identificador);

        /// <summary>
        /// A new scope gives a new context with nothing tracked, so the count reflects rows in the
        /// database rather than entities held by the test's context.
        /// </summary>
        private int CuentaEnOtroAmbito() => Proveedor.CreateScope().ServiceProvider.GetRequiredService<ContextoPrueba>().Personas.Count();

        private static void Inserta(IUnidadDeTrabajo p_unidad, DbConnection p_conexion, string p_nombre)
        {
            using var comando = p_conexion.CreateCommand();
            // Binding the command to the unit's transaction lets Valida or Descarta decide whether
            // the row stays.
            comando.Transaction = (DbTransaction)p_unidad.Transaccion;
            comando.CommandText = "INSERT INTO NOMBRES (NOMBRE) VALUES ($nombre)";
            comando.Parameters.Add(new SqliteParameter("$nombre", p_nombre));
            comando.ExecuteNonQuery();
        }

        private static long Cuenta(DbConnection p_conexion)
        {
            using var comando = p_conexion.CreateCommand();
            comando.CommandText = "SELECT COUNT(*) FROM NOMBRES";
            // SQLite returns COUNT(*) as a 64-bit integer, hence the cast to long.
            return (long)comando.ExecuteScalar();
        }

        /// <summary>
        /// La conexión "ado" abierta, con la tabla NOMBRES creada
        /// </summary>
        private DbConnection ConexionAdo()
        {
            // The CREATE TABLE has no IF NOT EXISTS, so this helper can run only once per
            // connection; a second call on the same connection would fail.
            var conexion = ambito.ServiceProvider.GetRequiredService<IProveedorDeConexion>().DameConexion("ado").Conexion;
            if (conexion.State == ConnectionState.Closed) conexion.Open();
            using var comando = conexion.CreateCommand();
            comando.CommandText = "CREATE TABLE NOMBRES (NOMBRE TEXT)";
            comando.ExecuteNonQuery();
            return conexion;
        }

        [Fact]
        public void DameUnidadDeTrabajoSegunLaConexion()
        {
            Monta();

            Assert.IsType<UnidadDeTrabajoEF>(Unidad("bd"));
            Assert.IsType<UnidadDeTrabajo>(Unidad("ado"));
            // Units follow the connection: an identifier bound to a context gives
            // UnidadDeTrabajoEF, a plain connection gives UnidadDeTrabajo, and an unknown
            // identifier gives null.
            Assert.Null(Unidad("desconocida"));
        }

        [Fact]
        public void UnidadEFValidaYDescarta()
        {
            var contexto = Monta();
            var unidad = Unidad("bd");

            unidad.Empieza();
            contexto.Personas.Add(new Persona { Nombre = "Ana" });
            // Ana is added without SaveChanges; Valida is expected to save and commit her, while
            // Eva, saved inside the second transaction, is rolled back by Descarta.
            unidad.Valida();
            unidad.Empieza();
            contexto.Personas.Add(new Persona { Nombre = "Eva" });
            contexto.SaveChanges();
            unidad.Descarta();

            Assert.Equal(new[] { "Ana" }, contexto.Personas.Select(p => p.Nombre).ToArray());
        }

        [Fact]
        public void UnidadAdoValidaYDescarta()
        {
            Monta();
            var unidad = Unidad("ado");

            // La conexión está cerrada: Empieza la abre, y la tabla se crea dentro de la transacción
            unidad.Empieza();
            var conexion = ConexionAdo();
            Inserta(unidad, conexion, "Ana");
            unidad.Valida();
            unidad.Empieza();
            Inserta(unidad, conexion, "Eva");
            unidad.Descarta();

            // Only Ana was committed, so the count is 1.
            Assert.Equal(1, Cuenta(conexion));
        }

        [Theory]
        [InlineData("bd")]
        [InlineData("ado")]
        public void SinTransaccionOConDosLanzaInvalidOperation(string p_identificador)
        {
            Monta();
            var unidad = Unidad(p_identificador);

            // Both implementations keep the same rules: Valida and Descarta need an open
            // transaction and Empieza refuses a second one, each failing with
            // InvalidOperationException.
            Assert.Null(unidad.Transaccion);
            Assert.Throws<InvalidOperationException>(() => unidad.Valida());
            Assert.Throws<InvalidOperationException>(() => unidad.Descarta());
            unidad.Empieza();
            Assert.NotNull(unidad.Transaccion);
            Assert.Throws<InvalidOperationException>(() => unidad.Empieza());
        }

        [Fact]
        public async Task UnidadEFAsincronaValidaYDescarta()
        {
            var contexto = Monta();
            var unidad = Unidad("bd");

            await unidad.EmpiezaAsync();
            contexto.Personas.Add(new Persona { Nombre = "Ana" });
            await unidad.ValidaAsync();
            await unidad.EmpiezaAsync();
            contexto.Personas.Add(new Persona { Nombre = "Eva" });
            contexto.SaveChanges();
            await unidad.DescartaAsync();

            // After DescartaAsync the transaction is cleared, so the unit could start another.
            Assert.Null(unidad.Transaccion);
            Assert.Equal(1, CuentaEnOtroAmbito());
        }

        [Fact]
        public async Task UnidadAdoAsincronaValidaYDescarta()
        {
            Monta();
            var unidad = Unidad("ado");

            await unidad.EmpiezaAsync();
            var conexion = ConexionAdo();
            Inserta(unidad, conexion, "Ana");
            await unidad.ValidaAsync();
            await unidad.EmpiezaAsync();
            Inserta(unidad, conexion, "Eva");
            await unidad.DescartaAsync();

            Assert.Null(unidad.Transaccion);
            Assert.Equal(1, Cuenta(conexion));
        }

        [Fact]
        public void DisposeConTransaccionAbiertaNoConfirma()
        {
            var contexto = Monta();
            // The second Monta replaces ambito and Proveedor, so Unidad, ConexionAdo and
            // CuentaEnOtroAmbito below use the second container.
            Monta();
            var conexion = ConexionAdo();
            var unidadEF = Unidad("bd");
            var unidadAdo = Unidad("ado");

            unidadEF.Empieza();
            contexto.Personas.Add(new Persona { Nombre = "Ana" });
            contexto.SaveChanges();
            unidadEF.Dispose();
            unidadAdo.Empieza();
            Inserta(unidadAdo, conexion, "Ana");
            // UnidadDeTrabajo.Dispose disposes the pending transaction without committing, so the
            // inserted row is not kept.
            unidadAdo.Dispose();

            Assert.Equal(0, CuentaEnOtroAmbito());
            Assert.Equal(0, Cuenta(conexion));
        }

        private class ContextoEnMemoria : DbContext
        {
            /// <summary>
            /// The in-memory database is named after the class, so every ContextoEnMemoria instance
            /// shares its data, which the count at the end relies on.
            /// </summary>
            public ContextoEnMemoria() : base(new DbContextOptionsBuilder().UseInMemoryDatabase(nameof(ContextoEnMemoria)).Options)
            {
            }

            public DbSet<Persona> Personas { get; set; }
        }

        [Fact]
        public void EnMemoriaGuardaSinTransaccionYDescartaNoHaceNada()
        {
            using var contexto = new ContextoEnMemoria();
            IUnidadDeTrabajo unidad = new UnidadDeTrabajoEF(contexto);

            unidad.Empieza();
            // The in-memory provider gives no transaction, so Transaccion stays null while Valida
            // still saves Ana and Descarta has nothing to undo.
            Assert.Null(unidad.Transaccion);
            contexto.Personas.Add(new Persona { Nombre = "Ana" });
            unidad.Valida();
            unidad.Descarta();

            Assert.Equal(1, new ContextoEnMemoria().Personas.Count());
        }
    }
}
