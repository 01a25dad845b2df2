/*
 * Exercises the query extensions on Condicion and Ordenacion: the pattern filter against SQLite,
 * where it becomes LIKE, and in memory through Filtrar, where Expresor turns it into an anchored
 * regular expression. It also covers ordering on two keys, 1-based paging, the combined Aplica and
 * the pass-through cases for absent arguments.
 */
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Xunit;
using Dalrazo.Filtros;

namespace Dalrazo.Tests
{
    public class PruebasDeFiltros : Montaje
    {
        private static Persona[] Personas(params string[] p_nombres) => p_nombres.Select(n => new Persona { Nombre = n }).ToArray();

        private static Condicion Patron(string p_texto) => new Condicion { Nodos = new[] { new NodoFiltroPatron { Propiedad = nameof(Persona.Nombre), Texto = p_texto } } };

        private static Ordenacion Por(params Orden[] p_criterios) => new Ordenacion { Criterios = p_criterios };

        private static string[] Nombres(IQueryable<Persona> p_consulta) => p_consulta.Select(p => p.Nombre).ToArray();

        [Fact]
        public void AplicaFiltroConLikeEnSqliteYFiltrarEnMemoria()
        {
            var personas = Personas("Ana", "Beatriz", "Alba");
            var consulta = ContextoCon(personas).Personas.AplicaFiltro(Patron("A%"));

            Assert.Contains("LIKE", consulta.ToQueryString());
            Assert.Equal(new[] { "Ana", "Alba" }, Nombres(consulta));
            // In memory "A%" becomes the pattern ^A.*$, which Ana and Alba match and Beatriz does
            // not.
            Assert.Equal(new[] { "Ana", "Alba" }, Nombres(Patron("A%").Filtrar(personas.AsQueryable())));
        }

        [Fact]
        public void AplicaOrdenacionConDosCriterios()
        {
            var contexto = ContextoCon(new Persona { Nombre = "Ana", Edad = 30 }, new Persona { Nombre = "Luis", Edad = 20 }, new Persona { Nombre = "Eva", Edad = 30 }, new Persona { Nombre = "Juan", Edad = 20 });

            // Edad ascending is the primary key and Nombre descending breaks ties: age 20 gives
            // Luis then Juan, age 30 gives Eva then Ana.
            var consulta = contexto.Personas.AplicaOrdenacion(Por(new Orden { Nombre = nameof(Persona.Edad), Tipo = TipoOrdenacion.Asc }, new Orden { Nombre = nameof(Persona.Nombre), Tipo = TipoOrdenacion.Desc }));

            Assert.Equal(new[] { "Luis", "Juan", "Eva", "Ana" }, Nombres(consulta));
        }

        [Fact]
        public void AplicaPaginacionDevuelveLaPagina()
        {
            var contexto = ContextoCon(Personas("A", "B", "C", "D", "E"));

            // Pages start at 1: page 2 of size 2 skips A and B and takes C and D.
            Assert.Equal(new[] { "C", "D" }, Nombres(contexto.Personas.OrderBy(p => p.Id).AplicaPaginacion(2, 2)));
        }

        [Fact]
        public void AplicaFiltraOrdenaYPagina()
        {
            var contexto = ContextoCon(Personas("Beatriz", "Ana", "Alba", "Andrés", "Alicia"));

            // An Orden with no Tipo uses Asc, the enum's first member. "A%" keeps Ana, Alba,
            // Andrés and Alicia; ascending gives Alba, Alicia, Ana, Andrés; page 2 of size 2 is
            // Ana, Andrés.
            var consulta = contexto.Personas.Aplica(Patron("A%"), Por(new Orden { Nombre = nameof(Persona.Nombre) }), 2, 2);

            Assert.Equal(new[] { "Ana", "Andrés" }, Nombres(consulta));
        }

        [Fact]
        public void SinFiltroOrdenacionNiTamanoLaConsultaNoCambia()
        {
            var consulta = Personas("B", "A", "C").AsQueryable();

            // A null filter, a null or empty ordering and a null page size must return the very
            // same query object; a null page with size 2 takes the first page, B and A.
            Assert.Same(consulta, consulta.AplicaFiltro(null));
            Assert.Same(consulta, consulta.AplicaOrdenacion(null));
            Assert.Same(consulta, consulta.AplicaOrdenacion(new Ordenacion()));
            Assert.Same(consulta, consulta.AplicaPaginacion(3, null));
            Assert.Equal(new[] { "B", "A" }, Nombres(consulta.AplicaPaginacion(null, 2)));
        }

        [Fact]
        public void MiembroDesconocidoFallaAntesDeConsultar()
        {
            var consulta = Personas("A").AsQueryable();

            // The unknown member "Apellido" raises ArgumentException while the ordering is built,
            // before the query is enumerated.
            Assert.Throws<ArgumentException>(() => consulta.AplicaOrdenacion(Por(new Orden { Nombre = "Apellido" })));
        }

        [Fact]
        public void CondicionConDosNodosExigeAmbos()
        {
            // Condicion joins its nodes with AndAlso: "A%" rules out Eva, "%n%" rules out Alba,
            // leaving Ana and Andrés.
            var condicion = new Condicion { Nodos = new[] { new NodoFiltroPatron { Propiedad = nameof(Persona.Nombre), Texto = "A%" }, new NodoFiltroPatron { Propiedad = nameof(Persona.Nombre), Texto = "%n%" } } };

            Assert.Equal(new[] { "Ana", "Andrés" }, Nombres(ContextoCon(Personas("Ana", "Alba", "Andrés", "Eva")).Personas.AplicaFiltro(condicion)));
        }

        /// <summary>
        /// In memory _ matches exactly one character and every other character, such as the dot, is
        /// escaped: A_a becomes ^A.a$ and A.a becomes ^A\.a$.
        /// </summary>
        [Theory]
        [InlineData("A_a", "Ana", true)]
        [InlineData("A_a", "Aa", false)]
        [InlineData("A_a", "Anna", false)]
        [InlineData("A.a", "A.a", true)]
        [InlineData("A.a", "Ana", false)]
        public void PatronEnMemoria(string p_patron, string p_nombre, bool p_cumple)
        {
            Assert.Equal(p_cumple, Patron(p_patron).Filtrar(Personas(p_nombre).AsQueryable()).Any());
        }
    }
}
