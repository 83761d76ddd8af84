/*
 * Records pension benefit process steps, reads a fund affiliation date, and moves a benefit from
 * one step to the next inside a single transaction. New process-step rows get their key by reading
 * the table's current maximum key and adding one. CrearProcesoPrestacionPension and
 * terminarProceso both use this scheme, and observation rows use it on their own table.
 * terminarProceso sets the benefit state, closes the current step, opens the next one, logs an
 * observation and marks any correction rows as reviewed, then saves and commits.
 */
using FendaNo.Modelo.PE;
using System;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.Comun;
using System.Security.Cryptography;
using FendaNo.Modelo.PE.PEParticular;
using Oracle.EntityFrameworkCore;
using Dapper;
using System.Data;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.PE
{
    public partial class PrestacionPensionBD : BaseBD
    {
        public async Task CrearProcesoPrestacionPension(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            // Casting to decimal? makes MaxAsync return null on an empty table instead of
            // throwing, so the first key becomes 1. If the current maximum is 41, the new row gets
            // 42.
            decimal secProceso = await _contexto.ProcesoPrestacionPension_MPE.MaxAsync(x => (decimal?)x.CODPROCESOPRESTACIONPENSION) ?? 0;

            // A new step always starts with step status 1 and is stamped with the current time and
            // Motor.Usuario.
            ProcesoPrestacionPension_MPE procesoPrestacionPension = new ProcesoPrestacionPension_MPE
            {
                CODPROCESOPRESTACIONPENSION = ++secProceso,
                CODPRESTACION = codPrestacion,
                CODPROCESOPASOPENSION = codProcesoPaso,
                CODESTADOPASO = 1,
                CODESTADOPRESTACIONPENSION = codEstadoPrestacion,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            };

            await _contexto.ProcesoPrestacionPension_MPE.AddAsync(procesoPrestacionPension);
            // Nothing reaches the database until this call, so the next caller's MaxAsync sees
            // this key only after the save.
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Returns the affiliation date of the first row that matches all three keys, or null when
        /// no row matches.
        /// </summary>
        public async Task<DateTime?> ObtenerFechaAfiliacion(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
        {
            AfiliacionFondo_MFM afiliacionFondo = await _contexto.AfiliacionFondo_MFM
                .FirstOrDefaultAsync(x => x.CODENTIDAD == codEntidad && x.CODEMPLEADO == codEmpleado && x.NUMVINCULACION == numVinculacion);
            if (afiliacionFondo != null)
            {
                return afiliacionFondo.FECHAAFILIACION;
            }
            return null;
        }

        /// <summary>
        /// codEstadoPasoActual is written only to the current step row. codPrestacionEstadoNuevo
        /// goes both to the benefit and to the new step row.
        /// </summary>
        public async Task terminarProceso(decimal codPrestacion, decimal codProcesoPrestacionActual, decimal codEstadoPasoActual, decimal codProcesoPasoNuevo, decimal codPrestacionEstadoNuevo, string obs)
        {
            // Iniciar una transacción en la base de datos
            using (var transaction = await _contexto.Database.BeginTransactionAsync())
            {
                // Every change below is tracked and written by one SaveChangesAsync, so a failure
                // anywhere leaves the database as it was before the call.
                try
                {
                    // Obtener la prestación que debe ser actualizada
                    var prestacion = await _contexto.PrestacionPension_MPE
                        .FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);

                    // Actualizar el estado de la prestación obtenida
                    if (prestacion != null)
                    {
                        // If no benefit has this code, the update is skipped silently and the rest
                        // of the method still runs.
                        prestacion.CODPRESTACIONESTADO = codPrestacionEstadoNuevo;
                    }

                    // Actualizar el estado del proceso de prestación
                    var procesoPrestacionPension = await _contexto.ProcesoPrestacionPension_MPE
                        .FirstOrDefaultAsync(x => x.CODPROCESOPRESTACIONPENSION == codProcesoPrestacionActual);

                    // A missing current step row is likewise skipped, but a new step row is still
                    // inserted.
                    if (procesoPrestacionPension != null)
                    {
                        procesoPrestacionPension.CODESTADOPASO = codEstadoPasoActual;
                    }

                    // Registrar un nuevo proceso de prestación
                    decimal secProceso = await _contexto.ProcesoPrestacionPension_MPE
                        .MaxAsync(x => (decimal?)x.CODPROCESOPRESTACIONPENSION) ?? 0;

                    // The key uses the same max-plus-one rule as CrearProcesoPrestacionPension.
                    // Tracked rows that have not been saved yet do not count toward the maximum.
                    ProcesoPrestacionPension_MPE prestacionPensionNuevo = new ProcesoPrestacionPension_MPE
                    {
                        CODPROCESOPRESTACIONPENSION = ++secProceso,
                        CODPRESTACION = codPrestacion,
                        CODPROCESOPASOPENSION = codProcesoPasoNuevo,
                        CODESTADOPASO = 1,
                        CODESTADOPRESTACIONPENSION = codPrestacionEstadoNuevo,
                        FECHA = DateTime.Now,
                        USUARIO = Motor.Usuario
                    };

                    await _contexto.ProcesoPrestacionPension_MPE.AddAsync(prestacionPensionNuevo);

                    // Registrar una observación sobre el caso
                    decimal CODIGO;

                    // On an empty table, MaxAsync over a non-nullable column throws. The catch
                    // then sets the value to 0, so the first observation gets code 1. Any other
                    // exception here also falls back to 0.
                    try
                    {
                        CODIGO = await _contexto.PrestacionObs_MPE
                            .AsNoTracking().MaxAsync(x => x.CODIGO);
                    }
                    catch (Exception)
                    {
                        CODIGO = 0;
                    }

                    FendaNo.Modelo.PE.PrestacionObs_MPE prestacionObs = new PrestacionObs_MPE
                    {
                        CODIGO = ++CODIGO,
                        CODPRESTACION = codPrestacion,
                        FECHA = DateTime.Now,
                        OBSERVACION = obs,
                        USUARIO = Motor.Usuario
                    };

                    await _contexto.PrestacionObs_MPE.AddAsync(prestacionObs);

                    // Verificación de la existencia de PrestacionSubsanar_MPE
                    bool prestacionSubsanar = await _contexto.PrestacionSubsanar_MPE
                        .Where(x => x.CODPRESTACION == codPrestacion)
                        .AsNoTracking()
                        .AnyAsync();

                    // The UPDATE runs at once against the open transaction, not at
                    // SaveChangesAsync, and the interpolated code is sent as a parameter. It sets
                    // REVISADO on every correction row of the benefit.
                    if (prestacionSubsanar)
                    {
                        _contexto.Database.ExecuteSqlInterpolated($"UPDATE PrestacionSubsanar_MPE SET REVISADO = '1' WHERE CODPRESTACION = {codPrestacion}");
                    }

                    // Guardar los cambios en la base de datos
                    await _contexto.SaveChangesAsync();

                    // Confirmar la transacción
                    transaction.Commit();
                }
                catch (Exception ex) // Captura de cualquier error que ocurra en el proceso
                {
                    // En caso de error, deshacer la transacción
                    await _contexto.Database.RollbackTransactionAsync();

                    // Propagar la excepción para que pueda ser manejada por el llamador de la función
                    throw ex;
                }
            }
        }
    }
}
