using System;
using System.Data;
using System.Data.Common;
using System.Threading.Tasks;
using NeoSmart.AsyncLock;

namespace Dalrazo.Bd.Servicios
{
    /// <summary>
    /// Unidad de trabajo que funciona con una conexión ADO.NET
    /// </summary>
    public class UnidadDeTrabajo : IUnidadDeTrabajo
    {
        private readonly DbConnection conexion;
        private DbTransaction transaccion;
        private AsyncLock _lock = new AsyncLock();

        /// <summary>
        /// transaccion actual o null si no hay
        /// </summary>
        public IDbTransaction Transaccion => transaccion;

        AsyncLock IUnidadDeTrabajo.Lock => _lock;

        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="UnidadDeTrabajo" />.
        /// </summary>
        /// <param name="p_conexion">La conexión ADO.NET</param>
        public UnidadDeTrabajo(DbConnection p_conexion)
        {
            conexion = p_conexion;
        }

        /// <inheritdoc/>
        void IUnidadDeTrabajo.Valida()
        {
            if (transaccion is null) throw new InvalidOperationException();
            transaccion.Commit();
            transaccion = null;
        }

        /// <inheritdoc/>
        void IUnidadDeTrabajo.Descarta()
        {
            if (transaccion is null) throw new InvalidOperationException();
            transaccion.Rollback();
            transaccion = null;
        }

        /// <inheritdoc/>
        void IUnidadDeTrabajo.Empieza()
        {
            if (transaccion is not null) throw new InvalidOperationException();
            if (conexion.State == ConnectionState.Closed) conexion.Open();
            transaccion = conexion.BeginTransaction();
        }

        /// <inheritdoc/>
        async Task IUnidadDeTrabajo.ValidaAsync()
        {
            if (transaccion is null) throw new InvalidOperationException();
            await transaccion.CommitAsync();
            transaccion = null;
        }

        /// <inheritdoc/>
        async Task IUnidadDeTrabajo.DescartaAsync()
        {
            if (transaccion is null) throw new InvalidOperationException();
            await transaccion.RollbackAsync();
            transaccion = null;
        }

        /// <inheritdoc/>
        async Task IUnidadDeTrabajo.EmpiezaAsync()
        {
            if (transaccion is not null) throw new InvalidOperationException();
            if (conexion.State == ConnectionState.Closed) await conexion.OpenAsync();
            transaccion = await conexion.BeginTransactionAsync();
        }

        private bool _disposed;
        /// <summary>
        /// Eliminar.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Elimina recursos.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> para eliminar recursos administrados.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            // Solo se elimina la transacción abierta; la conexión pertenece a quien la creó.
            if (disposing && transaccion is not null)
            {
                transaccion.Dispose();
                transaccion = null;
            }
            _disposed = true;
        }
    }
}
