/*
 * Moves a benefit record to a new state inside one database transaction. It sets the state and
 * state date on the record whose table matches the benefit's type, closes the current process
 * step, appends a new process step, and appends an observation when text is given. Each stage
 * calls SaveChangesAsync on its own, so the rows are written in order but become permanent only at
 * the final commit; leaving the using block without committing rolls them all back. New keys are
 * the table's current maximum plus one.
 */
using FendaNo.Modelo.PE;
using FendaNo.BD.PE;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using System;
using System.Threading.Tasks;
using System.Data.SqlClient;

namespace FendaNo.BD.PE
{
    public partial class PrestacionOTBD : BaseBD
    {
        public async Task ActualizarPrestacionConObsAsync(decimal codPrestacion, decimal codProcesoPrestacionActual, decimal codEstadoPasoActual, decimal codProcesoPasoNuevo, decimal codPrestacionEstadoNuevo, string obs)
        {
            // Transacción para prestación, proceso y observación
            using (var transaccion = await _contexto.Database.BeginTransactionAsync())
            {
                // Actualiza la prestación según su tipo: codEstado y fecha estado

                var prestacion = await _contexto.PrestacionOT_VPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
                // The type code picks which of the three tables holds the state. If the code is
                // none of PEN, CES or AUX, no state is changed, but the process and observation
                // rows are still written.
                var codTipoPresXprestacion = await TipoPresXCodTipoPrestacion(prestacion.CODTIPOPRESTACION);


                if (codTipoPresXprestacion == "PEN")
                {
                    var dataPrestacion = _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
                    dataPrestacion.CODESTADOPRESTACION = codPrestacionEstadoNuevo;
                    dataPrestacion.FECHAESTADO = DateTime.Now;
                }
                else if (codTipoPresXprestacion == "CES")
                {
                    var dataPrestacion = _contexto.PrestacionOTCes_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
                    dataPrestacion.CODESTADOPRESTACION = codPrestacionEstadoNuevo;
                    dataPrestacion.FECHAESTADO = DateTime.Now;
                }
                else if (codTipoPresXprestacion == "AUX")
                {
                    var dataPrestacion = _contexto.PrestacionOTAux_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
                    dataPrestacion.CODESTADOPRESTACION = codPrestacionEstadoNuevo;
                    dataPrestacion.FECHAESTADO = DateTime.Now;
                }
                // Saves the state change before the current process step is loaded and changed.
                await _contexto.SaveChangesAsync();

                // Actualiza ProcesoPrestacionOT, fec, usu actual
                var procesoPrestacionActual = await _contexto.ProcesoPrestacionOT_MPE.FirstOrDefaultAsync(x => x.CODPROCESOPRESTACION == codProcesoPrestacionActual);

                // When no step matches codProcesoPrestacionActual, this update is skipped and the
                // new step is still added.
                if (procesoPrestacionActual != null)
                {
                    procesoPrestacionActual.CODESTADOPASO = codEstadoPasoActual;
                    procesoPrestacionActual.FECHAMODIFICACION = DateTime.Now;
                    procesoPrestacionActual.USUARIOMODIFICACION = Motor.Usuario;
                    await _contexto.SaveChangesAsync();
                }


                // Agrega nueva fila del proceso

                var codMaximoProceso = await _contexto.ProcesoPrestacionOT_MPE.MaxAsync(x => x.CODPROCESOPRESTACION);
                // The new key is the highest existing key plus one: with a maximum of 41, the new
                // step gets 42.
                decimal codProcesoPrestacionNuevo = codMaximoProceso;
                var procesoPrestacionNuevo = new ProcesoPrestacionOT_MPE()
                {
                    CODPROCESOPRESTACION = ++codProcesoPrestacionNuevo,
                    CODPRESTACION = codPrestacion,
                    CODPROCESOPASO = codProcesoPasoNuevo,
                    CODESTADOPASO = 1,
                    FECHA = DateTime.Now,
                    USUARIO = Motor.Usuario,
                    CODESTADOPRESTACION = codPrestacionEstadoNuevo
                };
                await _contexto.ProcesoPrestacionOT_MPE.AddAsync(procesoPrestacionNuevo);

                await _contexto.SaveChangesAsync();

                // Agrega nueva fila de observación 
                if (!String.IsNullOrWhiteSpace(obs))
                {
                    codMaximoProceso = 0;
                    // Max over an empty table throws, so the key stays 0 when there are no
                    // observations and the first one gets 1. The variable is reused here for
                    // observation keys.
                    var existeObs = await _contexto.PrestacionObs_MPE.AnyAsync();

                    if (existeObs)
                        codMaximoProceso = await _contexto.PrestacionObs_MPE.MaxAsync(x => x.CODPRESTACIONOBS);

                    var obsPrestacion = new PrestacionObs_MPE()
                    {
                        CODPRESTACIONOBS = ++codMaximoProceso,
                        CODPRESTACION = codPrestacion,
                        OBSERVACION = obs,
                        FECHA = DateTime.Now,
                        USUARIO = Motor.Usuario
                    };
                    await _contexto.PrestacionObs_MPE.AddAsync(obsPrestacion);
                    await _contexto.SaveChangesAsync();
                }

                // Commits everything saved above in one step. Until this point, the earlier saves
                // are not permanent.
                await transaccion.CommitAsync();
            }
        }
    }
}
