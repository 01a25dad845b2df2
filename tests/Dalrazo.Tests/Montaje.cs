/*
 * Builds the test container the way the application does: every given connection goes into one
 * ProveedorDeConexion, two model configurators for Persona are registered, one per ControladorBD,
 * and ConfiguraEF binds ContextoPrueba to a connection identifier. Each test class derives from
 * Montaje and calls Crea, directly or through ContextoCon, then resolves services from the
 * returned scope. Proveedor holds the provider of the latest Crea call, and that is the one
 * Dispose releases.
 */
using System;
using System.Collections.Generic;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.Extensions.DependencyInjection;
using Dalrazo.Bd.Modelos;
using Dalrazo.Bd.Servicios;
using Dalrazo.EF.Servicios;
using Dalrazo.Inyecciones.Configuraciones;

namespace Dalrazo.Tests
{
    public class Persona
    {
        public int Id { get; set; }
        public string Nombre { get; set; }
        /// <summary>
        /// Edad gives the ordering and Oracle SQL tests a second column that is not text.
        /// </summary>
        public int Edad { get; set; }
    }

    public class ContextoPrueba : ContextoBd<ContextoPrueba>
    {
        public ContextoPrueba(DbContextOptions<ContextoPrueba> p_opciones, IEnumerable<IConfiguradorDeContextoBd<ContextoPrueba>> p_configuradores) : base(p_opciones, p_configuradores)
        {
        }

        public DbSet<Persona> Personas { get; set; }
    }

    /// <summary>
    /// Both configurators target the same entity; the configuration tests expect only the one whose
    /// Controlador matches the connection to shape the model, which shows in the table name,
    /// PERSONAS or PERSONAS_ORA.
    /// </summary>
    public class ConfiguradorSqlite : ConfiguradorDeContextoBd<ContextoPrueba, Persona>
    {
        public override ControladorBD Controlador => ControladorBD.SqlLite;
        public override void Configure(EntityTypeBuilder<Persona> builder) => builder.ToTable("PERSONAS");
    }

    public class ConfiguradorOracle : ConfiguradorDeContextoBd<ContextoPrueba, Persona>
    {
        public override ControladorBD Controlador => ControladorBD.Oracle;
        public override void Configure(EntityTypeBuilder<Persona> builder) => builder.ToTable("PERSONAS_ORA");
    }

    /// <summary>
    /// Monta el contenedor como lo hace la aplicación: conexiones, configuradores y ConfiguraEF
    /// </summary>
    public abstract class Montaje : IDisposable
    {
        protected ServiceProvider Proveedor;

        protected IServiceScope Crea(string p_identificadorDelContexto, params ConexionBD[] p_conexiones)
        {
            var servicios = new ServiceCollection();
            servicios.AddSingleton<IProveedorDeConexion>(new ProveedorDeConexion(p_conexiones));
            servicios.AddSingleton<IConfiguradorDeContextoBd<ContextoPrueba>, ConfiguradorSqlite>();
            servicios.AddSingleton<IConfiguradorDeContextoBd<ContextoPrueba>, ConfiguradorOracle>();
            var opciones = new ProveedorDeOpcionesDeInyeccion();
            opciones.EF().Incluye<ContextoPrueba>(p_identificadorDelContexto);
            servicios.ConfiguraEF(opciones);
            Proveedor = servicios.BuildServiceProvider();
            return Proveedor.CreateScope();
        }

        /// <summary>
        /// Opens the connection at once, since an in-memory SQLite database is lost when its
        /// connection closes; p_identificador may be null.
        /// </summary>
        protected static ConexionBD Sqlite(string p_identificador)
        {
            var conexion = new SqliteConnection("Data Source=:memory:");
            conexion.Open();
            return new ConexionBD { Identificador = p_identificador, Controlador = ControladorBD.SqlLite, Conexion = conexion };
        }

        /// <summary>
        /// Un contexto SQLite con su esquema creado y las personas especificadas guardadas
        /// </summary>
        protected ContextoPrueba ContextoCon(params Persona[] p_personas)
        {
            // Uses the identifier "bd" for both the context and its connection, and saves the
            // people without a unit of work.
            var contexto = Crea("bd", Sqlite("bd")).ServiceProvider.GetRequiredService<ContextoPrueba>();
            contexto.Database.EnsureCreated();
            contexto.Personas.AddRange(p_personas);
            contexto.SaveChanges();
            return contexto;
        }

        /// <summary>
        /// Null-conditional because a test may finish without calling Crea.
        /// </summary>
        public void Dispose() => Proveedor?.Dispose();
    }
}
