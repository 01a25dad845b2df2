/*
 * Wraps an EF DbContext as a unit of work: Empieza opens a transaction, Valida saves changes and
 * commits it, Descarta rolls it back, and Dispose releases whatever is still open. The transaccion
 * field is the shared state. It must be null to begin, and non-null to commit or roll back;
 * otherwise an InvalidOperationException is thrown. With the in-memory provider every transaction
 * step returns early, so Valida only saves changes.
 */
using System;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using Dalrazo.Bd.Servicios;
using NeoSmart.AsyncLock;
using System.Diagnostics;

namespace Dalrazo.EF.Servicios
{
    /// <summary>
    /// Unidad de trabajo que funciona con EF
    /// </summary>
    public class UnidadDeTrabajoEF : IUnidadDeTrabajo
    {
        private readonly DbContext contexto;
        /// <summary>
        /// The ADO.NET transaction under EF's current transaction. Null means none is open, and
        /// every begin, commit and rollback checks it.
        /// </summary>
        private IDbTransaction transaccion;
        /// <summary>
        /// Exposed only through the interface as the Lock, for callers to serialize use of this
        /// unit of work.
        /// </summary>
        private AsyncLock _lock = new AsyncLock();

        /// <summary>
        /// transaccion actual o null si no hay
        /// </summary>
        public IDbTransaction Transaccion => transaccion;

        AsyncLock IUnidadDeTrabajo.Lock => _lock;

        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="UnidadDeTrabajoEF" />.
        /// </summary>
        /// <param name="p_contexto">El contexto de Entityframework</param>
        public UnidadDeTrabajoEF(DbContext p_contexto)
        {
            contexto = p_contexto;
        }

        /// <inheritdoc/>
        void IUnidadDeTrabajo.Valida()
        {
            // Saving first writes the pending changes inside the open transaction before the
            // commit. In memory, this save is all Valida does.
            contexto.SaveChanges();
            if (contexto.Database.IsInMemory()) return;
            // Committing without a prior Empieza throws.
            if (transaccion is null) throw new InvalidOperationException() ;
            Trace.WriteLine("COMMIT DE TRANSACCIÓN");
            // Commits through Database.CurrentTransaction rather than the stored field. Clearing
            // the field afterwards allows a new Empieza.
            contexto.Database.CurrentTransaction.Commit();
            transaccion = null;
        }

        /// <inheritdoc/>
        void IUnidadDeTrabajo.Descarta()
        {
            if (contexto.Database.IsInMemory()) return;
            // Rolling back with no open transaction throws, the same as committing.
            if (transaccion is null) throw new InvalidOperationException();
            Trace.WriteLine("ROLLBACK DE TRANSACCIÓN");
            contexto.Database.CurrentTransaction.Rollback();
            transaccion = null;
        }

        /// <inheritdoc/>
        void IUnidadDeTrabajo.Empieza()
        {
            if (contexto.Database.IsInMemory()) return;
            // A second Empieza before Valida or Descarta throws instead of nesting transactions.
            if (transaccion is not null) throw new InvalidOperationException();
            Trace.WriteLine("TRANSACCIÓN INICIADA");
            contexto.Database.BeginTransaction();
            // Stored so Transaccion exposes it and the guards can tell a transaction is open.
            transaccion = contexto.Database.CurrentTransaction.GetDbTransaction();
        }

        /// <inheritdoc/>
        async Task IUnidadDeTrabajo.ValidaAsync()
        {
            // Saves synchronously before the asynchronous commit, the same order as Valida.
            contexto.SaveChanges();
            if (contexto.Database.IsInMemory()) return;
            if (transaccion is null) throw new InvalidOperationException();
            Trace.WriteLine("COMMIT DE TRANSACCIÓN");
            await contexto.Database.CurrentTransaction.CommitAsync();
            transaccion = null;
        }

        /// <inheritdoc/>
        async Task IUnidadDeTrabajo.DescartaAsync()
        {
            if (contexto.Database.IsInMemory()) return;
            if (transaccion is null) throw new InvalidOperationException();
            Trace.WriteLine("ROLLBACK DE TRANSACCIÓN");
            await contexto.Database.CurrentTransaction.RollbackAsync();
            transaccion = null;
        }

        /// <inheritdoc/>
        async Task IUnidadDeTrabajo.EmpiezaAsync()
        {
            if (contexto.Database.IsInMemory()) return;
            // Same guard as Empieza: one open transaction at a time.
            if (transaccion is not null) throw new InvalidOperationException();
            Trace.WriteLine("TRANSACCIÓN INICIADA");
            await contexto.Database.BeginTransactionAsync();
            transaccion = contexto.Database.CurrentTransaction.GetDbTransaction();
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
            // Calls after the first Dispose do nothing.
            if (_disposed) return;
            if (disposing)
            {
                if (transaccion is not null)
                {
                    Trace.WriteLine("Dispose");
                    // Only the stored transaction is released here; the DbContext given to the
                    // constructor is not disposed.
                    transaccion.Dispose();
                    transaccion = null;
                }
            }
            _disposed = true;
        }
    }
}
