using System;
using System.Data;
using System.Threading.Tasks;
using NeoSmart.AsyncLock;

namespace Dalrazo.Bd.Servicios
{
    /// <summary>
    /// Interface para las unidades de trabajo
    /// </summary>
    public interface IUnidadDeTrabajo : IDisposable
    {
        /// <summary>
        /// La transacción actual o null si no hay
        /// </summary>
        IDbTransaction Transaccion { get; }

        /// <summary>
        /// El bloqueo para serializar el acceso a la unidad de trabajo
        /// </summary>
        AsyncLock Lock { get; }

        /// <summary>
        /// Confirma la transacción actual
        /// </summary>
        void Valida();

        /// <summary>
        /// Deshace la transacción actual
        /// </summary>
        void Descarta();

        /// <summary>
        /// Empieza una transacción
        /// </summary>
        void Empieza();

        /// <summary>
        /// Confirma la transacción actual de forma asíncrona
        /// </summary>
        Task ValidaAsync();

        /// <summary>
        /// Deshace la transacción actual de forma asíncrona
        /// </summary>
        Task DescartaAsync();

        /// <summary>
        /// Empieza una transacción de forma asíncrona
        /// </summary>
        Task EmpiezaAsync();
    }
}
