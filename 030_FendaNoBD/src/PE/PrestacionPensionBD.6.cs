/*
 * Records pension benefit state changes and reads related data through Entity Framework. A state
 * change runs as one transaction: it updates the benefit, closes the current process step, appends
 * a new step and can add an observation. Keys for new rows are computed in code as the table
 * maximum plus one. The read methods either call stored-procedure queries on a second context or
 * fetch payroll reversal records by code.
 */
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PP;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class PrestacionPensionBD : BaseBD
    {
        public async Task CambioEstadoPrestacionPension(decimal codPrestacion, decimal codProcesoPrestacionActual, decimal codEstadoPasoActual, decimal codProcesoPasoNuevo, decimal codPrestacionEstadoNuevo, string obs)
        {
            // Each step below saves on its own, but nothing is kept until the commit at the end.
            // Disposing the transaction without a commit rolls back every earlier save.
            await using var iTBegin = await _contexto.Database.BeginTransactionAsync();
            var oPrestacionPension = await _contexto.PrestacionPension_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
            oPrestacionPension.CODESTADOPRESTACIONPENSION = codPrestacionEstadoNuevo;
            oPrestacionPension.FECHAESTADO = DateTime.Now;
            await _contexto.SaveChangesAsync();
            ProcesoPrestacionPension_MPE oProcesoActual = await _contexto.ProcesoPrestacionPension_MPE.FirstOrDefaultAsync(x => x.CODPROCESOPRESTACIONPENSION == codProcesoPrestacionActual);
            // The current step is optional. When no step has that code, its update is skipped and
            // the new step is still created.
            if (oProcesoActual != null)
            {
                oProcesoActual.CODESTADOPASO = codEstadoPasoActual;
                oProcesoActual.FECHAMODIFICACION = DateTime.Now;
                oProcesoActual.USUARIOMODIFICACION = Motor.Usuario;
                await _contexto.SaveChangesAsync();
            }
            // Casting to nullable lets MaxAsync yield null on an empty table, which becomes 0, so
            // the first key is 1. For example, a maximum of 57 gives the new step key 58.
            decimal secuencia = await _contexto.ProcesoPrestacionPension_MPE.MaxAsync(x => (decimal?)x.CODPROCESOPRESTACIONPENSION) ?? 0;

            // The new step carries the benefit's new state and always starts with step state 1.
            var oProceso = new ProcesoPrestacionPension_MPE
            {
                CODPROCESOPRESTACIONPENSION = ++secuencia,
                CODPRESTACION = codPrestacion,
                CODPROCESOPASOPENSION = codProcesoPasoNuevo,
                CODESTADOPASO = 1,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario,
                CODESTADOPRESTACIONPENSION = codPrestacionEstadoNuevo
            };
            await _contexto.ProcesoPrestacionPension_MPE.AddAsync(oProceso);
            await _contexto.SaveChangesAsync();

            // An observation row is written only when obs holds non-whitespace text.
            if (!string.IsNullOrWhiteSpace(obs))
            {
                secuencia = 0;
                // The key column is read without a nullable cast, so the table is checked for rows
                // first. With no rows the key stays 0 and becomes 1.
                var existePrestacionObs = await _contexto.PrestacionObs_MPE.AnyAsync();
                if (existePrestacionObs)
                {
                    secuencia = await _contexto.PrestacionObs_MPE.MaxAsync(x => x.CODPRESTACIONOBS);
                }
                var oPrestacionObs = new PrestacionObs_MPE
                {
                    CODPRESTACIONOBS = ++secuencia,
                    CODPRESTACION = codPrestacion,
                    OBSERVACION = obs,
                    FECHA = DateTime.Now,
                    USUARIO = Motor.Usuario,
                };
                await _contexto.PrestacionObs_MPE.AddAsync(oPrestacionObs);
                await _contexto.SaveChangesAsync();
            }
            await iTBegin.CommitAsync();
        }

        public async Task<PensionReconocidaPensionado> ListarPensionReconocidaPensionado(decimal numVinculacionRef)
        {
            List<PensionReconocidaPensionado> lstRes;
            // The stored procedure also receives the PE_RETROACTIVO enum value as a number.
            IQueryable<PensionReconocidaPensionado> lstPensionado = _contextoProc.sp_pension_reconocida_pensionado(numVinculacionRef, eTabla.PE_RETROACTIVO.GetHashCode());
            lstRes = await lstPensionado.ToListAsync();
            // Only the first row is returned, or null when the procedure yields none.
            return lstRes.FirstOrDefault();
        }

        public async Task<List<CuotasPartes_M>> ListarCuotasPartesTotal(decimal codPrestacion = -1)
        {
            List<CuotasPartes_M> lstCuotasPartes;
            // The default of -1 is passed to the procedure unchanged.
            IQueryable<CuotasPartes_M> lstQuery = _contextoProc.sp_cuota_parte_pensionado(codPrestacion, eTabla.PE_RETROACTIVO.GetHashCode());
            lstCuotasPartes = await lstQuery.ToListAsync();
            return lstCuotasPartes;
        }

        public async Task<ReversarNomina_MPP> ConsultarReversoNominaCompleta(decimal codReversoNomina)
        {
            // Returns null when no reversal has this code.
            return await _contexto.ReversarNomina_MPP.Where(x => x.CODREVERSONOMINA == codReversoNomina).FirstOrDefaultAsync();

        }

        public async Task<ReversarNominaDoc_MPP> ConsultarReversoNominaDocCompleta(decimal codReversoNomina)
        {
            // Returns the first matching document row, or null when there is none.
            return await _contexto.ReversarNominaDoc_MPP.Where(x => x.CODREVERSONOMINA == codReversoNomina).FirstOrDefaultAsync();

        }
    }
}
