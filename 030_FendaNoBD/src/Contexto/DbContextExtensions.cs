/*
 * Copies every pending insert, update and delete tracked by a context into audit rows, written
 * through a separate AuditoriaContexto, in both a blocking and an awaitable form. Each row stores
 * the table name, an action letter, the current values as JSON and, for updates, the original
 * values. Row IDs are computed as the current maximum plus one, so both methods share one static
 * semaphore and save each row before computing the next ID. The methods read pending states, so
 * they must run before the audited context's own SaveChanges, because afterwards the entries are
 * no longer Added, Modified or Deleted.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FendaNo.Modelo.AH;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;

namespace FendaNo.BD.Contexto
{
    public static class DbContextExtensions
    {
        /// <summary>
        /// The semaphore is static and shared by both methods, so all audit writes in this process
        /// run one at a time. Its count of one makes it a mutual-exclusion lock.
        /// </summary>
        internal static readonly SemaphoreSlim _consecutivoLock = new SemaphoreSlim(1, 1);
        public static void AgregarAuditoria(this DbContext dbContext, AuditoriaInfo_M auditoriaInformacion)
        {
            // This query is lazy: nothing is read until the foreach runs inside the lock. OBJETO
            // comes from GetTableName, so a changed Certificacion_MPP is recorded as
            // CERTIFICACION_TPP. Original values are captured only for Modified entries, so
            // inserts and deletes get a null VALORANTERIOR.
            var entries = dbContext.ChangeTracker.Entries().
                  Where(e => e.State == EntityState.Added ||
                  e.State == EntityState.Deleted ||
                  e.State == EntityState.Modified).
                Select(t => new {
                    CurrentValues = t.CurrentValues.Properties.ToDictionary(pn => pn.Name,
                        pn => t.CurrentValues[pn]),
                    OriginalValues = t.State == EntityState.Modified ? t.OriginalValues.Properties.ToDictionary(pn => pn.Name,
                        pn => t.OriginalValues[pn]) : null,
                    Objeto = t.Metadata.GetTableName(),
                    Accion = t.State == EntityState.Added ? "I" :
                    t.State == EntityState.Modified ? "U" : "D"
                });

            // The lock is held for the whole loop, so no other call can read the same maximum ID
            // between this call's read and its save.
            _consecutivoLock.Wait();
            try
            {
            using (AuditoriaContexto auditoriaContexto = new AuditoriaContexto(auditoriaInformacion.CadenaConexion, auditoriaInformacion.Settings))
            {
                foreach (var entry in entries)
                {
                    // Entries for LOG_TFM are skipped, compared without regard to case, so writes
                    // to that table produce no audit rows.
                    if (entry.Objeto.ToUpperInvariant() == "LOG_TFM")
                        continue;

                    // The ID is 1 when the audit table is empty; otherwise it is the maximum plus
                    // one, so a maximum of 41 gives 42.
                    decimal Consecutivo = 1;
                    if (auditoriaContexto.Auditoria_MFM.Any())
                        Consecutivo = auditoriaContexto.Auditoria_MFM.Max(x => x.ID) + 1;

                    var Auditoria = new Auditoria_MFM()
                    {
                        ID = Consecutivo,
                        ACCION = entry.Accion,
                        OBJETO = entry.Objeto,
                        VALOR = JsonConvert.SerializeObject(entry.CurrentValues),
                        VALORANTERIOR = entry.OriginalValues != null ? JsonConvert.SerializeObject(entry.OriginalValues) : null,
                        FECHA = DateTime.Now,
                        USUARIO = auditoriaInformacion.Usuario
                    };

                    // VALOR and VALORANTERIOR are cut to their first 2000 characters. For example,
                    // 2350 characters of JSON keep the first 2000, and the remaining 350 are
                    // dropped.
                    if (Auditoria.VALOR.Length > 2000)
                        Auditoria.VALOR = Auditoria.VALOR.Substring(0, 2000);

                    if (Auditoria.VALORANTERIOR != null && Auditoria.VALORANTERIOR.Length > 2000)
                        Auditoria.VALORANTERIOR = Auditoria.VALORANTERIOR.Substring(0, 2000);

                    auditoriaContexto.Auditoria_MFM.Add(Auditoria);
                    // Each entry is saved on its own, not once after the loop, so the next Max
                    // query sees this row. Saving once at the end would give every entry the same
                    // ID.
                    auditoriaContexto.SaveChanges();
                }
            }
            }
            finally
            {
                // The lock is released in finally, so a failed save or connection does not leave
                // every later audit call waiting forever.
                _consecutivoLock.Release();
            }
        }

        /// <summary>
        /// Follows the same steps as AgregarAuditoria with awaited database calls. WaitAsync frees
        /// the caller's thread while another audit holds the shared lock.
        /// </summary>
        public static async Task AgregarAuditoriaAsync(this DbContext dbContext, AuditoriaInfo_M auditoriaInformacion)
        {
            var entries = dbContext.ChangeTracker.Entries().
                  Where(e => e.State == EntityState.Added ||
                  e.State == EntityState.Deleted ||
                  e.State == EntityState.Modified).
                Select(t => new {
                    CurrentValues = t.CurrentValues.Properties.ToDictionary(pn => pn.Name,
                        pn => t.CurrentValues[pn]),
                    OriginalValues = t.State == EntityState.Modified ? t.OriginalValues.Properties.ToDictionary(pn => pn.Name,
                        pn => t.OriginalValues[pn]) : null,
                    Objeto = t.Metadata.GetTableName(),
                    Accion = t.State == EntityState.Added ? "I" :
                    t.State == EntityState.Modified ? "U" : "D"
                });

            await _consecutivoLock.WaitAsync();
            try
            {
            using (AuditoriaContexto auditoriaContexto = new AuditoriaContexto(auditoriaInformacion.CadenaConexion, auditoriaInformacion.Settings))
            {
                foreach (var entry in entries)
                {
                    if (entry.Objeto.ToUpperInvariant() == "LOG_TFM")
                        continue;

                    decimal consecutivo = 1;
                    if (await auditoriaContexto.Auditoria_MFM.AnyAsync())
                        consecutivo = await auditoriaContexto.Auditoria_MFM.MaxAsync(x => x.ID) + 1;

                    var auditoria = new Auditoria_MFM()
                    {
                        ID = consecutivo,
                        ACCION = entry.Accion,
                        OBJETO = entry.Objeto,
                        VALOR = JsonConvert.SerializeObject(entry.CurrentValues),
                        VALORANTERIOR = entry.OriginalValues != null ? JsonConvert.SerializeObject(entry.OriginalValues) : null,
                        FECHA = DateTime.Now,
                        USUARIO = auditoriaInformacion.Usuario
                    };

                    if (auditoria.VALOR.Length > 2000)
                        auditoria.VALOR = auditoria.VALOR.Substring(0, 2000);

                    if (auditoria.VALORANTERIOR != null && auditoria.VALORANTERIOR.Length > 2000)
                        auditoria.VALORANTERIOR = auditoria.VALORANTERIOR.Substring(0, 2000);

                    await auditoriaContexto.Auditoria_MFM.AddAsync(auditoria);
                    await auditoriaContexto.SaveChangesAsync();
                }
            }
            }
            finally
            {
                _consecutivoLock.Release();
            }
        }
    }
}
