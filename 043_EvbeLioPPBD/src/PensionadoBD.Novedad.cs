/*
 * Reads and writes pensioner records: it records unconfirmed pension novelties as detail rows,
 * clears pending suspension, activation or retirement marks, closes open accretion records, and
 * reads the year-end adjustment factor and the SALMI variable. Each public method opens its own
 * BDContextoPension on Motor and disposes it at the end. The accretion closer can instead use a
 * context the caller passes in. NovedadPensionNoConfirmada wraps its writes in one transaction,
 * while the other writers save at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data;
using System.Data.Entity;
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.BD.Contexto;
using OracleClient = System.Data.OracleClient;

using EVROLIN.HG.Comun;
using BDEsq = EvbeLio.PE.BD;
using EOMod = EvbeLio.EO.Modelo;
using HG = EVROLIN.HG.BD;
using Vinculacion_MPP = FendaNo.Modelo.PE.PEParticular.Vinculacion_MPP;

namespace EvbeLio.PP.BD
{
    public partial class PensionadoBD : BaseBD
    {
        #region FUNCIONES
        /// <summary>
        /// ActualizarAcrecimientoActual
        /// </summary>
        /// <param name="numVinculacion"></param>
        /// <param name="fechaCierre"></param>
        private void ActualizarAcrecimientoActual(decimal numVinculacion, DateTime fechaCierre, BDContextoPension contexto = null)
        {
            // With no context passed, one is created here and not disposed. A passed context lets
            // the close join the caller's work.
            if (contexto == null)
                contexto = new BDContextoPension(Motor);
            // Takes only the newest open accretion with novelty code 1, by FECHAINI. Any older
            // open rows stay open.
            var acrecimientos_MPP = contexto.Acrecimientos_MPP.Where(a => a.NUMVINCULACION == numVinculacion && a.FECHAFIN == null && a.CODNOVEDAD == 1).OrderByDescending(a => a.FECHAINI).FirstOrDefault();
            // If there is no open accretion, nothing is changed or saved.
            if (acrecimientos_MPP == null)
                return;
            acrecimientos_MPP.FECHAFIN = fechaCierre;
            // Saves the whole context, so a shared context also saves the caller's other pending
            // changes.
            contexto.SaveChanges();
        }

        /// <summary>
        /// NovedadPensionNoConfirmada
        /// </summary>
        /// <param name="numVinculacion"></param>
        /// <param name="codSituacionLaboral"></param>
        /// <param name="codVinculacionNovedad"></param>
        /// <param name="fechaIni"></param>
        /// <param name="fechaIniLiquidacion"></param>
        /// <param name="obs"></param>
        /// <param name="codNovedadAplicada"></param>
        /// <param name="origen"></param>
        /// <param name="mesada"></param>
        /// <returns></returns>
        public decimal NovedadPensionNoConfirmada(decimal numVinculacion, decimal codSituacionLaboral, decimal codVinculacionNovedad, DateTime fechaIni, DateTime fechaIniLiquidacion, string obs, decimal codNovedadAplicada,decimal origen, decimal? mesada = null)
        {
            using (BDContextoPension contexto = new BDContextoPension(Motor))
            {
                // The transaction covers both the pensioner marker and the detail row. If an
                // exception escapes before Commit, disposing the transaction rolls both back.
                using (var transaccion = contexto.Database.BeginTransaction())
                {
                    var per = contexto.Pensionado_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
                    // A missing pensioner does not stop the detail row from being written.
                    if (per != null)
                    {
                        per.ULTIMANOVEDADAPLICADA = codNovedadAplicada;
                        contexto.SaveChanges();
                    }

                    // The vinculation's TIPOREG 4 row is reused if one exists. Otherwise a new one
                    // is built from an existing detail row.
                    var det = contexto.VinculacionDet_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion && x.TIPOREG == 4);
                    if (det == null)
                    {
                        var lxreg = SeleccionarVinculacionDetLista(numVinculacion, false, null);
                        // Picks the last row whose liquidation range holds fechaIni. For example,
                        // with ranges starting 2020-01-01 (ending 2020-12-31) and 2021-01-01
                        // (open), a fechaIni of 2021-03-15 selects the second row.
                        var xreg = lxreg?.LastOrDefault(x => x.FECHAINILIQ <= fechaIni && (x.FECHAFINLIQ == null || x.FECHAFINLIQ >= fechaIni));
                        if (xreg == null)
                        {
                            // Falls back to the last row with no liquidation start. If the list is
                            // null or holds no such row, the method throws.
                            xreg = lxreg?.LastOrDefault(x => x.FECHAINILIQ == null );
                            if (xreg == null)
                                throw new ApplicationException("No fue posible cargar la ultima novedad de planta a la fecha de corte");
                        }
                        // The list is non-empty here because xreg was found in it. The new id is
                        // max plus one, so a max of 7 gives 8.
                        decimal maxxreg = lxreg.Max(x => x.VINCULACIONDET);
                        // Starts from a copy so the fields not set below keep the source row's
                        // values.
                        det = CopiarVinculacionDet(xreg);
                        det.VINCULACIONDET = ++maxxreg;
                        det.FECHAINI = fechaIni;
                        det.FECHAFIN = null;
                        det.FECHAINILIQ = fechaIniLiquidacion;
                        det.FECHAFINLIQ = null;
                        det.TIPOREG = 4;
                        det.CODSITUACIONLABORAL = codSituacionLaboral;
                        det.CODVINCULACIONNOVEDAD = codVinculacionNovedad;
                        det.OBS = obs;
                        det.ORIGEN = origen;
                        // For a numVinculacion of 1234, the act number is "1234-" followed by the
                        // local time in yyyyMMddHHmmss. Two calls within one second give the same
                        // value.
                        det.NUMEROACTOADMINISTRATIVO = $"{numVinculacion:#0}-{DateTime.Now:yyyyMMddHHmmss}";
                        // With no mesada, BASICO keeps the copied value.
                        if (mesada.HasValue)
                            det.BASICO = mesada.Value;

                        contexto.VinculacionDet_MPP.Add(det);
                        contexto.SaveChanges();
                    }
                    else
                    {
                        // The update keeps the row's VINCULACIONDET and TIPOREG and overwrites the
                        // dates, codes, observation, origin and act number.
                        det.FECHAINI = fechaIni;
                        det.FECHAFIN = null;
                        det.FECHAINILIQ = fechaIniLiquidacion;
                        det.FECHAFINLIQ = null;
                        det.CODSITUACIONLABORAL = codSituacionLaboral;
                        det.CODVINCULACIONNOVEDAD = codVinculacionNovedad;
                        det.OBS = obs;
                        det.ORIGEN = origen;
                        det.NUMEROACTOADMINISTRATIVO = $"{numVinculacion:#0}-{DateTime.Now:yyyyMMddHHmmss}";
                        if (mesada.HasValue)
                            det.BASICO = mesada.Value;
                        contexto.SaveChanges();
                    }
                    transaccion.Commit();
                    // Returns the id of the new or updated detail row.
                    return det.VINCULACIONDET;
                }
            }
        }
        /// <summary>
        /// QuitarMarcaPensionado
        /// </summary>
        /// <param name="numVinculacion"></param>
        /// <param name="codNovedadAplicada"></param>
        public void QuitarMarcaPensionado(decimal numVinculacion, decimal codNovedadAplicada)
        {
            using (BDContextoPension contexto = new BDContextoPension(Motor))
            {
                var per = contexto.Pensionado_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
                if (per != null)
                {
                    // Codes 1, 2 and 3 clear the suspension, activation and retirement groups
                    // respectively. Any other code clears only the two shared fields below.
                    if (codNovedadAplicada == 1)
                    {
                        per.POSIBLESUSPENSION = null;
                        per.SUSPENSIONFECHA = null;
                        per.SUSPENSIONCODSITUACION = null;
                        per.SUSPENSIONCODNOVEDAD = null;
                    }
                    if (codNovedadAplicada == 2)
                    {
                        per.POSIBLEACTIVACION = null;
                        per.ACTIVACIONFECHA = null;
                        per.ACTIVACIONCODSITUACION = null;
                        per.ACTIVACIONCODNOVEDAD = null;

                    }

                    if (codNovedadAplicada == 3)
                    {
                        per.POSIBLERETIRO = null;
                        per.RETIROFECHA = null;
                        per.RETIROCODCAUSA = null;
                    }

                    // These two fields are cleared for every code whenever the pensioner exists.
                    per.ULTIMANOVEDADAPLICADA = null;
                    per.ERRORSUSACTRET = null;
                    contexto.SaveChanges();
                }
            }
        }
        /// <summary>
        /// ObtenerIPC
        /// </summary>
        /// <param name="periodo"></param>
        /// <returns></returns>
        public decimal ObtenerIPC(decimal periodo)
        {
            using (BDContextoPension contexto = new BDContextoPension(Motor))
            {
                // Reads the factor of adjustment table 1 for month 12 of periodo.
                var tabla = contexto.TablaAjusteDet_MCL.FirstOrDefault(x => x.CODTABLAAJUSTE == 1 && x.PERIODO == periodo && x.MES == 12);
                // Returns 0 when no row exists, so callers cannot tell a missing row from a zero
                // factor.
                return tabla?.FACTOR ?? 0;
            }
        }
        /// <summary>
        /// ObtenerSALMI
        /// </summary>
        /// <returns></returns>
        public decimal ObtenerSALMI(int periodo, decimal codEsquema)
        {
            using (BDContextoPension contexto = new BDContextoPension(Motor))
            {
                // The cutoff is 31 December of periodo. A year outside DateTime's range throws.
                var fechaCorte = new DateTime(periodo, 12, 31).Date;
                // A row matches if it is valid on the cutoff and is either general (null scheme)
                // or for codEsquema. No order is applied among several matches.
                var variable = contexto.VariableEsquema_MCL.FirstOrDefault(x => x.CODVARIABLE == "SALMI" && x.FECHAINI <= fechaCorte  && (x.FECHAFIN == null || x.FECHAFIN >= fechaCorte) && (x.CODESQUEMA == null || x.CODESQUEMA ==  codEsquema ));
                // Returns 0 when no SALMI row is valid on the cutoff.
                return variable?.VALOR ?? 0;
            }
        }

        /// <summary>
        /// SeleccionarPensionadoAccionXTipo
        /// </summary>
        /// <param name="codPensionadoAccionTipo"></param>
        /// <returns></returns>
        public List<PensionadoAccion_MPP> SeleccionarPensionadoAccionXTipo(decimal codPensionadoAccionTipo)
        {
            using (BDContextoPension contexto = new BDContextoPension(Motor))
            {
                // ToList runs the query before the context is disposed. An unknown type gives an
                // empty list.
                return contexto.PensionadoAccion_MPP.Where(x => x.CODPENSIONADOACCIONTIPO == codPensionadoAccionTipo).ToList();
            }
        }
        /// <summary>
        /// SeleccionarVinculacion
        /// </summary>
        /// <param name="numVinculacion"></param>
        /// <returns></returns>
        public Vinculacion_MPP SeleccionarVinculacion(decimal numVinculacion)
        {
            using (BDContextoPension contexto = new BDContextoPension(Motor))
            {
                // Returns null when the vinculation does not exist.
                return contexto.Vinculacion_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
            }
        }
        #endregion
    }
}
