/*
 * Drives an EF Core DbContext's database transaction as a unit of work: Empieza opens it, Valida
 * commits it and Descarta rolls it back, each throwing InvalidOperationException when called out
 * of that order. Transaccion exposes the underlying ADO.NET transaction, or null when none is
 * open.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using System;
using System.Data;

namespace Dalrazo.CasosDeUso.Modelos
{
   public class UnidadDeTrabajoEF : IUnidadDeTrabajo
   {
      public IDbTransaction Transaccion
      {
         get
         {
            var l_transaccion = contexto.Database.CurrentTransaction;
            return l_transaccion == null
               ? null
               : l_transaccion.GetDbTransaction()
               ;
         }
      }
      public UnidadDeTrabajoEF(DbContext p_contexto)
      {
         contexto = p_contexto;
      }
      private readonly DbContext contexto;
      public void Valida()
      {
         if (contexto.Database.CurrentTransaction == null) throw new InvalidOperationException();
         // Saving before Commit writes pending tracked changes inside the open transaction.
         contexto.SaveChanges();
         contexto.Database.CurrentTransaction.Commit();
      }
      public void Descarta()
      {
         if (contexto.Database.CurrentTransaction == null) throw new InvalidOperationException();
         contexto.Database.CurrentTransaction.Rollback();
      }
      public void Empieza()
      {
         if (contexto.Database.CurrentTransaction != null) throw new InvalidOperationException();
         contexto.Database.BeginTransaction();
      }
   }
}
