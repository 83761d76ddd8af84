/*
 * Manages how pension settlement rows are assigned to a payment schedule. CargarFiltro reads
 * settlements from the pensionado context using optional filters, then removes rows already marked
 * as assigned. AsignarCronogramaAPensionado and RemoverCronogramaAPensionado each find one row by
 * bond number, payroll code and process code. They set or clear its schedule code, state and
 * timestamp, and save at once. The embargo and cooperative queries read the FM context with
 * optional payroll and schedule filters and turn state letters into labels.
 */
using System;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using FendaNo.BD.Contexto;
using FendaNo.Modelo;
using FendaNo.Modelo.PE.PEParticular;

using System.Collections.Generic;
using FendaNo.Modelo.Pensionado;
using System.Linq;

namespace FendaNo.BD.Pensionado
{
    public class CronogramaBD : BaseBD
    {
        #region Variables

        /// <summary>
        /// Both contexts come from the Motor given to the constructor and are shared by every
        /// method. Schedule assignment and removal write only through _pensionadoContexto.
        /// </summary>
        private readonly PensionadoContexto _pensionadoContexto;
        private readonly FMContexto _FMContexto;
        #endregion

        #region Constructor

        public CronogramaBD(Motor motor) : base(motor)
        {
            _pensionadoContexto = motor.PensionadoContexto;
            _FMContexto = motor.FMContexto;
        }

        /// <summary>
        /// A numeric filter of 0 or a blank string filter turns its condition off, so a model left
        /// at defaults returns every row that meets the fixed account-type and payment-form
        /// conditions. For example, CodBanco 0 with CodNomina "X" applies only the payroll filter.
        /// The query runs in the database at ToListAsync, and the exclusion of assigned rows
        /// happens afterwards in memory.
        /// </summary>
        public async Task<List<CronogramaItem_M>> CargarFiltro(CronogramaFiltro_M modelo)
        {
            var lstItems = from liq in _pensionadoContexto.LiquidacionBaseProceso_MCL
                         where (
                                   (
                                     (string.IsNullOrWhiteSpace(modelo.CodNomina) || liq.CODNOMINA == modelo.CodNomina)
                                     && (modelo.NumVinculacion == 0 || liq.NUMVINCULACION == modelo.NumVinculacion)
                                     && (modelo.CodBanco == 0 || liq.CODBANCO == modelo.CodBanco)
                                     && (modelo.CodProceso == 0 || liq.CODPROCESO == modelo.CodProceso)
                                     && liq.ESTADO == EnumLiquidacionTipoNomina.PENSIONADO.ToString()
                                     && (string.IsNullOrWhiteSpace(modelo.CodCedula) || liq.NUMERODOCUMENTO == modelo.CodCedula)
                                     && liq.ESTADO.Equals("N")
                                     && liq.TIPOCUENTA.Equals("AHO")
                                     && liq.FORMAPAGO.Equals("Cuenta bancaria")
                                   )
                                 )
                         select new CronogramaItem_M
                         {
                             CodProceso = liq.CODPROCESO,
                             DesProceso = liq.DESPROCESO,
                             CodNomina = liq.CODNOMINA,
                             NombreCompleto = liq.NOMBRECOMPLETO,
                             NumeroDocumento = liq.NUMERODOCUMENTO,
                             CodBanco = liq.CODBANCO,
                             NombreBanco = liq.NOMBREBANCO,
                             CodCronoginaTexto = liq.CODCRONOGRAMATEXTO,
                             EstadoEnCronograma = liq.ESTADOENCRONOGRAMA
                         };

            var list = await lstItems.ToListAsync();

            string[] codigonNominasEnPagoPensionado = list.Select(x => x.CodNomina).ToArray();

            //filtramos para quitar ya estan asignado
            list = list.Where(x => x.EstadoEnCronograma != EnumEstadoEnCronograma.CRONOGRAMAASIGNADO.ToString()).ToList();
            return list;

        }

        public async Task AsignarCronogramaAPensionado(CronogramaItemSeleccionado_M cronogramaItemSeleccionado, string codCronogramaTexto)
        {
            // If several rows share this three-part key, only the first one returned is updated.
            // If none matches, nothing is saved and no error is raised.
            LiquidacionBaseProceso_MCL? dbLiquidacionBaseProceso_MCL = await _pensionadoContexto.LiquidacionBaseProceso_MCL
                .FirstOrDefaultAsync(x => x.NUMVINCULACION == cronogramaItemSeleccionado.NumVinculacion && x.CODNOMINA == cronogramaItemSeleccionado.CodNomina && x.CODPROCESO == cronogramaItemSeleccionado.CodProceso);

            if (dbLiquidacionBaseProceso_MCL is not null)
            {
                dbLiquidacionBaseProceso_MCL.CODCRONOGRAMATEXTO = codCronogramaTexto;
                dbLiquidacionBaseProceso_MCL.ESTADOENCRONOGRAMA = EnumEstadoEnCronograma.CRONOGRAMAASIGNADO.ToString();
                // DateTime.Now records the server's local time, not UTC.
                dbLiquidacionBaseProceso_MCL.FECHACRONOGRAMAASIGNADO = DateTime.Now;
                // This persists the tracked changes to the row, and the returned count of affected
                // rows is discarded.
                _ = await _pensionadoContexto.SaveChangesAsync();
            }
        }

        public async Task RemoverCronogramaAPensionado(CronogramaItemSeleccionado_M cronogramaItemSeleccionado)
        {
            LiquidacionBaseProceso_MCL? dbLiquidacionBaseProceso_MCL = await _pensionadoContexto.LiquidacionBaseProceso_MCL
                .FirstOrDefaultAsync(x => x.NUMVINCULACION == cronogramaItemSeleccionado.NumVinculacion && x.CODNOMINA == cronogramaItemSeleccionado.CodNomina && x.CODPROCESO == cronogramaItemSeleccionado.CodProceso);

            if (dbLiquidacionBaseProceso_MCL is not null)
            {
                // Clearing all three fields puts the row back in the unassigned state, so
                // CargarFiltro lists it again.
                dbLiquidacionBaseProceso_MCL.CODCRONOGRAMATEXTO = null;
                dbLiquidacionBaseProceso_MCL.ESTADOENCRONOGRAMA = null;
                dbLiquidacionBaseProceso_MCL.FECHACRONOGRAMAASIGNADO = null;
                _ = await _pensionadoContexto.SaveChangesAsync();
            }
        }

        public async Task<List<Banco_MH>> SeleccionarBancoLista()
        {
            // Loads the whole bank table with no filter, for use as a selection list.
            return await _pensionadoContexto.Banco_MH.ToListAsync();
        }

        public async Task<List<CronogramaItemEmbargo_M>> CargarFiltroEmbargo(string codNomina, decimal? codCronograma)
        {
            // A blank codNomina or a null codCronograma turns that condition off, and with both
            // absent every row loads. Filtering runs in the database, while the mapping below runs
            // in memory.
            var lstPagoPensionadoEmbargo_MFM = await _FMContexto.PagoPensionadoEmbargo_MFM
                .Where(x =>
                    (string.IsNullOrWhiteSpace(codNomina) || x.CODNOMINA == codNomina) &&
                    (!codCronograma.HasValue || x.CODCRONOGRAMA == codCronograma.Value)
                )
                .ToListAsync();

            var list = lstPagoPensionadoEmbargo_MFM.Select(x => new CronogramaItemEmbargo_M
            {
                CodNomina = x.CODNOMINA,
                NumeroDocumento = x.NUMERODOCUMENTO,
                NombreCompleto = x.NOMBRECOMPLETO,
                Estado = x.ESTADO == "A" ? "Asignado" : x.ESTADO == "R" ? "Reportado" : x.ESTADO,
                Respuesta = x.RESPUESTA
            }).ToList();

            return list;
        }

        public async Task<List<CronogramaItemCooperativa_M>> CargarFiltroCooperativa(string codNomina, decimal? codCronograma)
        {
            // Works like CargarFiltroEmbargo but reads the cooperative table, using the same
            // filter rules and state labels.
            var lstPagoPensionadoCooperativa_MFM = await _FMContexto.PagoPensionadoCooperativa_MFM
                .Where(x =>
                    (string.IsNullOrWhiteSpace(codNomina) || x.CODNOMINA == codNomina) &&
                    (!codCronograma.HasValue || x.CODCRONOGRAMA == codCronograma.Value)
                )
                .ToListAsync();

            var list = lstPagoPensionadoCooperativa_MFM.Select(x => new CronogramaItemCooperativa_M
            {
                CodNomina = x.CODNOMINA,
                NumeroDocumento = x.NUMERODOCUMENTO,
                NombreCompleto = x.NOMBRECOMPLETO,
                Estado = x.ESTADO == "A" ? "Asignado" : x.ESTADO == "R" ? "Reportado" : x.ESTADO,
                Respuesta = x.RESPUESTA
            }).ToList();

            return list;
        }
            #endregion
    }
}
