/*
 * Changes a benefit's state by editing the record for its type and logging the step history in one
 * transaction, and offers three lookups that return the first matching row or null. The annul
 * method updates the state, saves, then closes the current process step, opens a new one and
 * stores an observation, committing only after all of these finish.
 */
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PP;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class PrestacionOTBD : BaseBD
    {
        public async Task AnularTramite(decimal codPrestacion, decimal codProcesoPrestacion, ProcesoPrestacionOT_MPE procesoPrestacion, string obs,
            decimal codEstadoPrestacionNuevo, List<decimal> indicesDesmarcar)
        {
            // If any later await throws before CommitAsync, the transaction is disposed
            // uncommitted, so EF Core rolls it back.
            await using var trans = await _contexto.Database.BeginTransactionAsync();

            var prestacionOTVPE = await _contexto.PrestacionOT_VPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);

            // The type code picks which of the three tables holds the state to change.
            var tipo = await TipoPresXCodTipoPrestacion(prestacionOTVPE.CODTIPOPRESTACION);

            // Any type other than PEN, CES or AUX edits no record, but the save and the remaining
            // steps still run.
            if (tipo == "PEN")
            {
                var registro = _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
                registro.CODESTADOPRESTACION = codEstadoPrestacionNuevo;
                registro.FECHAESTADO = DateTime.Now;
            }
            else if (tipo == "CES")
            {
                var registro = _contexto.PrestacionOTCes_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
                registro.CODESTADOPRESTACION = codEstadoPrestacionNuevo;
                registro.FECHAESTADO = DateTime.Now;
            }
            else if (tipo == "AUX")
            {
                var registro = _contexto.PrestacionOTAux_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
                registro.CODESTADOPRESTACION = codEstadoPrestacionNuevo;
                registro.FECHAESTADO = DateTime.Now;
            }

            // Saves the state change before the process helpers run.
            await _contexto.SaveChangesAsync();

            // The current process row takes its step state from the passed process object.
            await ActualizarProcesoPrestacion(codProcesoPrestacion, procesoPrestacion.CODESTADOPASO);

            // The new process row reuses that object's step and benefit state.
            await CrearNuevoProcesoPrestacion(codPrestacion, procesoPrestacion.CODPROCESOPASO, procesoPrestacion.CODESTADOPRESTACION);

            await AgregarObservacion(codPrestacion, obs);

            await trans.CommitAsync();
        }

        /// <summary>
        /// Matches on both the reference code and the type; returns null when none fit.
        /// </summary>
        public async Task<PrestacionPrevias_VPE> TomarPrestacionExistenteRehabilitacion(decimal codPrestacionRef, string tipo)
        {
            return await _contexto.PrestacionPrevias_VPE.FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == codPrestacionRef && x.TIPO == tipo);
        }

        /// <summary>
        /// Reads the document table keyed by the reversal code; returns null if absent.
        /// </summary>
        public async Task<ReversarNominaDoc_MPP> ObtenerSolicitudReverso(decimal codReversoNomina)
        {
            var registro = await _contexto.ReversarNominaDoc_MPP.Where(x => x.CODREVERSONOMINA == codReversoNomina).FirstOrDefaultAsync();

            return registro;
        }

        /// <summary>
        /// Same key as the document lookup, but reads the reversal record itself.
        /// </summary>
        public async Task<ReversarNomina_MPP> ObtenerRegistroReversoNomina(decimal codReversoNomina)
        {
            var registro = await _contexto.ReversarNomina_MPP.Where(x => x.CODREVERSONOMINA == codReversoNomina).FirstOrDefaultAsync();

            return registro;
        }
    }
}
