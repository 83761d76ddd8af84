/*
 * Data access for pension bond benefits, built on the EF Core context `_contexto` inherited from
 * `BaseBD`. `RegistrarDocContenidoPrestacionBono` records a state change inside one transaction.
 * It sets the benefit's new state, updates the current process step, appends a new step and can
 * add an observation. Each new key is the table's maximum plus one. The other methods are
 * single-row or list reads filtered by codes.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.Modelo.PE;
using System.Threading.Tasks;
using System.Data.SqlClient;
using System.Data;
using FendaNo.Comun;

namespace FendaNo.BD.PE
{
    public partial class BonoPensionalBD : BaseBD
    {

        public async Task RegistrarDocContenidoPrestacionBono(decimal codPrestacion, decimal codProcesoPrestacionActual, decimal codEstadoPasoActual, decimal codProcesoPasoNuevo, decimal codPrestacionEstadoNuevo, string obs)
        {
            // Each SaveChangesAsync below runs inside this transaction. If any step throws before
            // CommitAsync, `await using` disposes the transaction uncommitted, so none of the
            // writes persist.
            await using IDbContextTransaction transaction = await _contexto.Database.BeginTransactionAsync();

            PrestacionBono_MPE registro = await _contexto.PrestacionBono_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
            registro.CODESTADOPRESTACIONBONO = codPrestacionEstadoNuevo;
            registro.FECHAESTADO = DateTime.Now;
            await _contexto.SaveChangesAsync();

            ProcesoPrestacionBono_MPE procesoactual = await _contexto.ProcesoPrestacionBono_MPE.FirstOrDefaultAsync(x => x.CODPROCESOPRESTACIONBONO == codProcesoPrestacionActual);
            // When no current step matches, the update is skipped, but the new step is still
            // inserted.
            if (procesoactual != null)
            {
                procesoactual.CODESTADOPASO = codEstadoPasoActual;
                procesoactual.FECHAMODIFICACION = DateTime.Now;
                procesoactual.USUARIOMODIFICACION = Motor.Usuario;
                await _contexto.SaveChangesAsync();
            }

            // The cast to `decimal?` makes MaxAsync return null on an empty table instead of
            // throwing, so `?? 0` yields a first key of 1. Example: a maximum of 41 gives a new
            // key of 42.
            decimal cod = await _contexto.ProcesoPrestacionBono_MPE.MaxAsync(x => (decimal?)x.CODPROCESOPRESTACIONBONO) ?? 0;
            ProcesoPrestacionBono_MPE nuevo = new ProcesoPrestacionBono_MPE();
            nuevo.CODPROCESOPRESTACIONBONO = ++cod;
            nuevo.CODPRESTACION = codPrestacion;
            nuevo.CODPROCESOPASOBONO = codProcesoPasoNuevo;
            nuevo.CODESTADOPASO = 1;
            nuevo.FECHA = DateTime.Now;
            nuevo.USUARIO = Motor.Usuario;
            nuevo.CODESTADOPRESTACIONBONO = codPrestacionEstadoNuevo;
            await _contexto.ProcesoPrestacionBono_MPE.AddAsync(nuevo);
            await _contexto.SaveChangesAsync();

            //VALIDACION
            if (!string.IsNullOrWhiteSpace(obs))
            {
                // `cod` still holds the step key, so it is reset before computing the observation
                // key.
                cod = 0;
                // The non-nullable MaxAsync throws on an empty sequence, so the empty-table case
                // is checked first.
                bool tieneRegistros = await _contexto.PrestacionObs_MPE.AnyAsync();
                if (tieneRegistros)
                {
                    cod = await _contexto.PrestacionObs_MPE.MaxAsync(x => x.CODPRESTACIONOBS);
                }

                PrestacionObs_MPE obsNuevo = new PrestacionObs_MPE();
                obsNuevo.CODPRESTACIONOBS = ++cod;
                obsNuevo.CODPRESTACION = codPrestacion;
                obsNuevo.OBSERVACION = obs;
                obsNuevo.FECHA = DateTime.Now;
                obsNuevo.USUARIO = Motor.Usuario;
                await _contexto.PrestacionObs_MPE.AddAsync(obsNuevo);
                await _contexto.SaveChangesAsync();
            }

            // Commits every write made above as one unit.
            await transaction.CommitAsync();
        }

        public async Task<BonoAsignacionDet_MPE> ObtenerBonoAsignacionDet_MPE(decimal codPrestacion, int codBonoAsignacion)
        {
            // Returns null when no row matches both codes.
            return await _contexto.BonoAsignacionDet_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion && x.CODBONOASIGNACION == codBonoAsignacion);
        }
        

        public async Task<PrestacionBono_MPE> ObtenerPrestacionBono_MPE(decimal codPrestacion)
        {
            return await _contexto.PrestacionBono_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
        }

        public async Task<List<HistoriaSalConsolidada_MPP>> ObtenerHistoriaSal(decimal codEmpleado)
        {
            // Returns an empty list when the employee has no rows.
            var resultado = await _contexto.HistoriaSalConsolidada_MPP.Where(x => x.CODEMPLEADO == codEmpleado).ToListAsync();
            return resultado;
        }
    }
}
