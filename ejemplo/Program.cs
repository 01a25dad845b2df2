/*
 * Wires an in-memory SQLite connection and a SQLite model configurator for Persona into a service
 * collection, lets ConfiguraEF register ContextoEjemplo against the connection identified as
 * "ejemplo", and resolves that context from a scope. It then creates the schema, adds five people
 * inside a unit of work from the same scope, and queries them with a pattern filter, a descending
 * sort and paging.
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
using Dalrazo.Filtros;
using Dalrazo.Inyecciones.Configuraciones;

// La aplicación aporta sus conexiones y los configuradores de sus contextos
var conexion = new SqliteConnection("Data Source=:memory:");
// An in-memory SQLite database exists only while its connection stays open, so the connection is
// opened here and kept open for the whole run.
conexion.Open();
var servicios = new ServiceCollection();
// The identifier "ejemplo" must match the one given to Incluye and DameUnidadDeTrabajo;
// ProveedorDeConexion returns the first connection with an equal identifier, or null.
servicios.AddSingleton<IProveedorDeConexion>(new ProveedorDeConexion(new[] { new ConexionBD { Identificador = "ejemplo", Controlador = ControladorBD.SqlLite, Conexion = conexion } }));
servicios.AddSingleton<IConfiguradorDeContextoBd<ContextoEjemplo>, ConfiguradorDePersonaSqlite>();
var opciones = new ProveedorDeOpcionesDeInyeccion();
opciones.EF().Incluye<ContextoEjemplo>("ejemplo");
servicios.ConfiguraEF(opciones);

using var proveedor = servicios.BuildServiceProvider();
using var ambito = proveedor.CreateScope();
var contexto = ambito.ServiceProvider.GetRequiredService<ContextoEjemplo>();
contexto.Database.EnsureCreated();

using (var unidad = ambito.ServiceProvider.GetRequiredService<ProveedorDeUnidadesDeTrabajoBase>().DameUnidadDeTrabajo("ejemplo"))
{
    unidad.Empieza();
    foreach (var nombre in new[] { "Ana", "Beatriz", "Andrés", "Alicia", "Antonio" })
    {
        contexto.Personas.Add(new Persona { Nombre = nombre });
    }
    // There is no SaveChanges call; the unit-of-work tests expect Valida on an EF unit to persist
    // what the scoped context has added.
    unidad.Valida();
}

// Nombres que empiezan por A, de la Z a la A, primera página de tres
var filtro = new Condicion { Nodos = new[] { new NodoFiltroPatron { Propiedad = nameof(Persona.Nombre), Texto = "A%" } } };
var ordenacion = new Ordenacion { Criterios = new[] { new Orden { Nombre = nameof(Persona.Nombre), Tipo = TipoOrdenacion.Desc } } };
// "A%" keeps Ana, Andrés, Alicia and Antonio, descending order gives Antonio, Andrés, Ana, Alicia,
// and page 1 of size 3 prints the first three.
foreach (var persona in contexto.Personas.Aplica(filtro, ordenacion, 1, 3))
{
    Console.WriteLine($"{persona.Id} {persona.Nombre}");
}

/// <summary>
/// Entidad del ejemplo
/// </summary>
public class Persona
{
    public int Id { get; set; }
    public string Nombre { get; set; }
}

/// <summary>
/// Contexto del ejemplo
/// </summary>
public class ContextoEjemplo : ContextoBd<ContextoEjemplo>
{
    public ContextoEjemplo(DbContextOptions<ContextoEjemplo> p_opciones, IEnumerable<IConfiguradorDeContextoBd<ContextoEjemplo>> p_configuradores) : base(p_opciones, p_configuradores)
    {
    }

    public DbSet<Persona> Personas { get; set; }
}

/// <summary>
/// Modelo de Persona para SQLite
/// </summary>
public class ConfiguradorDePersonaSqlite : ConfiguradorDeContextoBd<ContextoEjemplo, Persona>
{
    public override ControladorBD Controlador => ControladorBD.SqlLite;

    public override void Configure(EntityTypeBuilder<Persona> builder)
    {
        builder.ToTable("PERSONAS");
        builder.HasKey(p => p.Id);
    }
}
