/*
 * Recalculates the payroll of one employment link over a past period and stores the differences
 * against what was liquidated before. EjecutarReliquidacionVinculacion drives the run: it refuses
 * a link already in a Definitiva reliquidation and clears earlier reliquidation rows. It then
 * loads the historic processes, prepares the shared EvaluadorProPrc once, and for each process
 * re-prepares it, re-liquidates, saves difference rows and marks the process "H". The fields
 * _reliquidacionVinculacion, _fechaIniReLiq, _fechaIniProceso, _liquidacionHistorica,
 * _esIngresoTardio and dCodProceso are filled by earlier steps and read by later ones, so the
 * calls must keep this order. Failures are caught and reported through the evaluator, not
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;

namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Wraps one EvaluadorProPrc and one LiquidarReliquidacionBD and owns both; they are disposed
    /// together in Dispose.
    /// </summary>
    public class LiquidarReliquidacionVinculacionPrc : BasePrc
    {
        /// <summary>
        /// Evaluator shared by every step; its many fields are overwritten before each
        /// LiquidarVinculacionSimple call, so the values it uses are those set most recently.
        /// </summary>
        private EvaluadorProPrc _evaluadorProPrc;
        private LiquidarReliquidacionBD _liquidarReliquidacionBD;
        /// <summary>
        /// Concepts of the historic liquidation for the process being reliquidated now; reloaded
        /// for each process and compared against the recalculated concepts.
        /// </summary>
        private List<LiquidacionConcepto> _liquidacionHistorica;
        private ReliquidacionVinculacion _reliquidacionVinculacion;
        private bool _aplicarDobleLimite;
        /// <summary>
        /// True when the current process has no historic concepts; recalculated rows are then
        /// classed "VN" rather than as "RJ"/"RI" differences.
        /// </summary>
        private bool _esIngresoTardio;
        /// <summary>
        /// _fechaIniReLiq is day 1 of FechaIni's month; _fechaIniProceso comes from the database
        /// and bounds both the historic process search and the VinculacionDet load.
        /// </summary>
        private DateTime _fechaIniReLiq, _fechaIniProceso;
        /// <summary>
        /// Numeric code of the main process, set in IniciarReliquidacionVinculacion; when it equals
        /// 30 rows are inserted with Aportes procedence, otherwise with Definitiva.
        /// </summary>
        private decimal dCodProceso = 0;

        /// <summary>
        /// Both helpers share the same motor; the double-limit flag from the configuration later
        /// feeds ConfigurarLimiteDeduccion when deductions are checked.
        /// </summary>
        public LiquidarReliquidacionVinculacionPrc(Motor motor, LiquidacionConfigE configuracion, Dictionary<string, FormulaLiqDs.FormulacionDataTable> HGCacheFormularion, string tablaLiquidacion)
            : base(motor)
        {
            _evaluadorProPrc = new EvaluadorProPrc(motor, configuracion, HGCacheFormularion, tablaLiquidacion);
            _liquidarReliquidacionBD = new LiquidarReliquidacionBD(motor);
            _aplicarDobleLimite = configuracion.bAplicarDobleLimite;
        }

        /// <summary>
        /// Owned helpers are disposed only on an explicit dispose, but the references are cleared
        /// in both cases before the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _evaluadorProPrc.Dispose();
                _liquidarReliquidacionBD.Dispose();
            }

            _evaluadorProPrc = null;
            _liquidarReliquidacionBD = null;
            base.Dispose(disposing);
        }


        /// <summary>
        /// Returns 0 on success or 1 when anything in the run threw, because the whole run sits in
        /// one try and the exception is passed to InsertarMensaje. mesesAtras only affects how far
        /// back historic liquidation is copied.
        /// </summary>
        public int EjecutarReliquidacionVinculacion(ConfiguracionProceso configuracionProcesoPrincipal, ReliquidacionVinculacion reliquidacionVinculacion, int mesesAtras)
        {
            int iErrores = 0;

            try
            {
                // Seeds the evaluator with the main process, link and nómina;
                // IniciarReliquidacionVinculacion later sets iCodProceso and sCodNomina again from
                // the same configuration.
                _evaluadorProPrc.iCodProceso = configuracionProcesoPrincipal.Proceso;
                _evaluadorProPrc.bdLiq.NumVinculacion = reliquidacionVinculacion.NumVinculacion;
                _evaluadorProPrc.sCodNomina = configuracionProcesoPrincipal.CodNomina;

                // A positive count of Definitiva processes for this link and nómina aborts the
                // run; the exception lands in the catch and counts as the single error.
                if (_liquidarReliquidacionBD.ExisteProceso(reliquidacionVinculacion.NumVinculacion, (decimal)enumProcesoL.Definitiva, configuracionProcesoPrincipal.CodNomina) > 0)
                {
                    throw new ApplicationException($"La numvinculación {reliquidacionVinculacion.NumVinculacion} se encuentra en otro proceso de reliquidación Definitiva.");
                }

                // The state code is written back onto the caller's object before it is stored in
                // the field and handed to the evaluator, so all three see it.
                reliquidacionVinculacion.CodVinculacionEstado = _liquidarReliquidacionBD.ObtenerCodVinculacionEstado(reliquidacionVinculacion.NumVinculacion);

                _reliquidacionVinculacion = reliquidacionVinculacion;
                _evaluadorProPrc.ReliquidacionVinculacion = reliquidacionVinculacion;

                // Truncates to the first of the month: a FechaIni on day 17 gives day 1 of that
                // same month and year.
                _fechaIniReLiq = new DateTime(_reliquidacionVinculacion.FechaIni.Year, _reliquidacionVinculacion.FechaIni.Month, 1);

                //borrar la liquidacion existente
                BorrarLiquidacionReliquidacion();
                // Runs after the employee's reliquidation rows are cleared, because
                // CargarProcesosLiquidacion also calls CopiarALiquidacionReliquidacion for the
                // same employee.
                var procesosLiq = CargarProcesosLiquidacion(configuracionProcesoPrincipal, mesesAtras);

                //Buscar conceptos para reliquidación
                _evaluadorProPrc.ConceptosLog = _liquidarReliquidacionBD.ConceptosLog();

                // Must follow CargarProcesosLiquidacion, since it loads VinculacionDet from
                // _fechaIniProceso, which that method sets.
                IniciarReliquidacionVinculacion(configuracionProcesoPrincipal);
                // Concepts in collection "LIQRELIQNOAPL" are skipped when differences are saved;
                // if the collection is empty the evaluator keeps its existing ConceptosNoAplica.
                var _conceptosNoAplican = _liquidarReliquidacionBD.ConceptosColecccion("LIQRELIQNOAPL");
                if (_conceptosNoAplican.Rows.Count > 0)
                {
                    var aplicanLiq = _conceptosNoAplican.AsEnumerable().Select(x => new ConceptoNoAplica()
                    {
                        CodConcepto = x["codconcepto"].ToString(),
                        ClaseConcepto = x["claseconcepto"].ToString()
                    }).ToList();
                    _evaluadorProPrc.ConceptosNoAplica = aplicanLiq;
                }
                // xnm holds the period prefix, the first 6 characters of CodNomina, and pasole
                // records whether that period's Nomina process was already run ahead of the other
                // items.
                var pasole = false;
                var xnm = "";
                foreach (var procesoLiquidacion in procesosLiq)
                {
                    // A new prefix resets pasole; CodNomina needs at least 6 characters or
                    // Substring throws.
                    if (xnm != procesoLiquidacion.CodNomina.Substring(0, 6))
                    {
                        pasole = false;
                        xnm= procesoLiquidacion.CodNomina.Substring(0, 6);
                    }

                    // When a period has both a Nomina process and some other process, its Nomina
                    // process is liquidated first, once per period. Example: items A (Nomina) and
                    // B (other) share a prefix; on A the pre-step runs A, then A runs again below,
                    // and on B pasole is already true.
                    if (!pasole && procesosLiq.Any(x => x.CodNomina.Substring(0, 6) == procesoLiquidacion.CodNomina.Substring(0, 6) && x.Proceso == enumProcesoL.Nomina)
                        && procesosLiq.Any(x => x.CodNomina.Substring(0, 6) == procesoLiquidacion.CodNomina.Substring(0, 6) && x.Proceso != enumProcesoL.Nomina))
                    {
                        // The pre-step only marks the Nomina process "H"; unlike the main step it
                        // does not call GuardarReliquidacionVinculacion.
                        var processorecorrer = procesosLiq.FirstOrDefault(x => x.CodNomina.Substring(0, 6) == procesoLiquidacion.CodNomina.Substring(0, 6) && x.Proceso == enumProcesoL.Nomina);
                        IniciarReliquidacionVinculacionProceso(processorecorrer);
                        _evaluadorProPrc.LiquidarVinculacionSimple(reliquidacionVinculacion.NumVinculacion, processorecorrer.CodNomina);
                        if (_evaluadorProPrc.NominaProcesada)
                            _liquidarReliquidacionBD.ActualizarEstadoLiquidacionReliquidacion(reliquidacionVinculacion.NumVinculacion, processorecorrer.CodNomina, (decimal)processorecorrer.Proceso, "H");

                        pasole = true;
                    }

                    // Each item is prepared, liquidated and, when the evaluator reports
                    // NominaProcesada, saved as differences and marked "H".
                    IniciarReliquidacionVinculacionProceso(procesoLiquidacion);
                    _evaluadorProPrc.LiquidarVinculacionSimple(reliquidacionVinculacion.NumVinculacion, procesoLiquidacion.CodNomina);
                    if (_evaluadorProPrc.NominaProcesada)
                    {
                        GuardarReliquidacionVinculacion();
                        _liquidarReliquidacionBD.ActualizarEstadoLiquidacionReliquidacion(reliquidacionVinculacion.NumVinculacion, procesoLiquidacion.CodNomina, (decimal)procesoLiquidacion.Proceso, "H");
                    }
                }

            }
            catch (Exception ex)
            {
                iErrores++;
                _evaluadorProPrc.InsertarMensaje(ex);
            }

            return iErrores;
        }

        /// <summary>
        /// Builds the list of historic processes between the reliquidation dates. Each becomes a
        /// partial ConfiguracionProceso that inherits options from the main one. It throws when no
        /// start date or no process is found.
        /// </summary>
        private List<ConfiguracionProceso> CargarProcesosLiquidacion(ConfiguracionProceso configuracionProcesoPrincipal, int mesesAtras)
        {
            DateTime dFechaFin = default(DateTime);

            _fechaIniProceso = _liquidarReliquidacionBD.ObtenerFechaIniProceso(_reliquidacionVinculacion.NumVinculacion, _fechaIniReLiq, _reliquidacionVinculacion.FechaFin, (decimal)configuracionProcesoPrincipal.Proceso);

            // DateTime.MinValue means no process was found; the message says "Aprobada" for
            // Aportes and "Historica" otherwise.
            if (_fechaIniProceso == DateTime.MinValue)
                throw new ApplicationException($"No se encuentra información de una nómina en estado {(configuracionProcesoPrincipal.Proceso == enumProcesoL.Aportes ? "Aprobada." : "Historica.")}");

            // A start date found after FechaFin is replaced by the link's FechaIni.
            _fechaIniProceso = _fechaIniProceso > _reliquidacionVinculacion.FechaFin ? _reliquidacionVinculacion.FechaIni : _fechaIniProceso;

            dFechaFin = _reliquidacionVinculacion.FechaFin;

            DataTable procesoLiquidacion;
            if (configuracionProcesoPrincipal.Proceso == enumProcesoL.Definitiva)
            {
                // Definitiva extends the end to the last day of FechaFin's month: day 10 of a
                // 30-day month becomes day 30, by going to day 1, adding a month and subtracting a
                // day.
                dFechaFin = new DateTime(_reliquidacionVinculacion.FechaFin.Year, _reliquidacionVinculacion.FechaFin.Month, 1).AddMonths(1).AddDays(-1);

                procesoLiquidacion = _liquidarReliquidacionBD.CargarProcesosLiquidacionDef(_fechaIniProceso, _reliquidacionVinculacion.NumVinculacion, _fechaIniReLiq, dFechaFin);
            }
            else
                procesoLiquidacion = _liquidarReliquidacionBD.CargarProcesosLiquidacion(_fechaIniProceso, _reliquidacionVinculacion.NumVinculacion, _fechaIniReLiq, dFechaFin);


            // With no historic rows, falls back to the process of the main nómina's period (first
            // 6 characters) and frequency.
            if (procesoLiquidacion.Rows.Count == 0)
                procesoLiquidacion = _liquidarReliquidacionBD.CargarProcesoLiquidacion(configuracionProcesoPrincipal.CodNomina.Substring(0, 6), (decimal)configuracionProcesoPrincipal.CodFrecuencia);

            List<ConfiguracionProceso> procesosLiq = new List<ConfiguracionProceso>();
            for (int i = 0; i < procesoLiquidacion.Rows.Count; i++)
            {
                // Each row becomes a partial process whose NominaRef is its own CodNomina and
                // whose ProcesoPrincipal points back to the main configuration.
                procesosLiq.Add(new ConfiguracionProceso()
                {
                    Opcion = configuracionProcesoPrincipal.Opcion,
                    Lista = configuracionProcesoPrincipal.Lista,
                    CodNomina = procesoLiquidacion.Rows[i]["codnomina"].ToString(),
                    IniciarEn = configuracionProcesoPrincipal.IniciarEn,
                    Erroneos = configuracionProcesoPrincipal.Erroneos,
                    CodProcesoLiquidacionDet = Convert.ToInt32(procesoLiquidacion.Rows[i]["codprocesoliquidaciondet"]),
                    CodProceso = configuracionProcesoPrincipal.CodProceso,
                    Proceso = (enumProcesoL)Convert.ToInt32(procesoLiquidacion.Rows[i]["codproceso"]),
                    CodFrecuencia = procesoLiquidacion.Rows[i]["codfrecuencia"],
                    FechaCorte = procesoLiquidacion.Rows[i]["fechacorte"],
                    CodConceptoGrupo = procesoLiquidacion.Rows[i]["codconceptogrupo"],
                    PrioridadDescuentoError = configuracionProcesoPrincipal.PrioridadDescuentoError,
                    EstadoPorFormula = configuracionProcesoPrincipal.EstadoPorFormula,
                    NominaRef = procesoLiquidacion.Rows[i]["codnomina"].ToString(),
                    EsProcesoParcial = true,
                    ProcesoPrincipal = configuracionProcesoPrincipal
                });

            }
            if (procesosLiq.Count == 0)
                throw new ApplicationException("No se encuentran procesos de liquidación historicos para la vinculación");

            // The period date is read from the main CodNomina: the first 4 characters are the year
            // and the next 2 the month, with day 1.
            var _anoHistorico = new DateTime(Convert.ToInt32(configuracionProcesoPrincipal.CodNomina.Substring(0, 4)),
                                            Convert.ToInt32(configuracionProcesoPrincipal.CodNomina.Substring(4, 2)), 1);
            // Passes mesesAtras + 1 to Fecha.MesesAtras and hands the result and the period date
            // to CopiarALiquidacionReliquidacion for this employee.
            var dCopiasDesde = Fecha.MesesAtras(_anoHistorico, mesesAtras + 1, DateTime.MinValue);
            _liquidarReliquidacionBD.CopiarALiquidacionReliquidacion(_reliquidacionVinculacion.CodEmpleado, dCopiasDesde, _anoHistorico);

            return procesosLiq;
        }

        /// <summary>
        /// Deletes reliquidation rows by employee; _reliquidacionVinculacion must already be set or
        /// this throws.
        /// </summary>
        public void BorrarLiquidacionReliquidacion()
        {
            _liquidarReliquidacionBD.BorrarLiquidacionReliquidacion(_reliquidacionVinculacion.CodEmpleado);
        }


        #region Evaluador
        /// <summary>
        /// Prepares the evaluator once for the main process: it copies the configuration, loads the
        /// link, its details and contract, and starts the liquidation. It throws when the link or
        /// its details are missing.
        /// </summary>
        public void IniciarReliquidacionVinculacion(ConfiguracionProceso configuracionProceso)
        {
            _evaluadorProPrc.InstanciarObjetos();
            _evaluadorProPrc.dNumVinculacion = _reliquidacionVinculacion.NumVinculacion;
            _evaluadorProPrc.sProcOpcion = configuracionProceso.Opcion;
            _evaluadorProPrc.sProcLista = configuracionProceso.Lista;
            _evaluadorProPrc.sCodNomina = configuracionProceso.CodNomina;
            _evaluadorProPrc.iIniciarEn = configuracionProceso.IniciarEn;
            _evaluadorProPrc.bErroneos = configuracionProceso.Erroneos;
            _evaluadorProPrc.iCodProcesoLiquidacionDet = configuracionProceso.CodProcesoLiquidacionDet;
            _evaluadorProPrc.lCodProcesoEstado = configuracionProceso.CodProceso;
            _evaluadorProPrc.iCodProceso = configuracionProceso.Proceso;
            _evaluadorProPrc.oCodFrecuencia = configuracionProceso.CodFrecuencia;
            _evaluadorProPrc.dPrioridadDescuentoError = configuracionProceso.PrioridadDescuentoError;
            _evaluadorProPrc.bEstadoPorFormula = configuracionProceso.EstadoPorFormula;
            _evaluadorProPrc.sNominaRef = configuracionProceso.NominaRef;
            _evaluadorProPrc.dLimiteDiferenciaRetroactivo = configuracionProceso.LimiteDiferencia;
            _evaluadorProPrc.dtCargoMatriz = configuracionProceso.CargoMatriz;

            // Kept so the save methods can choose between Aportes and Definitiva procedence.
            dCodProceso = (decimal)configuracionProceso.Proceso;

            var dtFechaIniFrec = _evaluadorProPrc.dtFechaIniFrec;
            var dtFechaFinFrec = _evaluadorProPrc.dtFechaFinFrec;

            // Both frequency bounds take the cut-off date; FechaCorte must hold a DateTime or the
            // cast throws InvalidCastException.
            _evaluadorProPrc.dtFechaIniFrec = (DateTime)configuracionProceso.FechaCorte;
            _evaluadorProPrc.dtFechaFinFrec = (DateTime)configuracionProceso.FechaCorte;


            _evaluadorProPrc.bdLiq.NumVinculacion = _evaluadorProPrc.dNumVinculacion;
            _evaluadorProPrc.iCodProcedencia = (enumProcedenciaL)configuracionProceso.Proceso;
            _evaluadorProPrc.dCodEmpleado = _evaluadorProPrc.bdLiq.ObtenerCodEmpleado(_evaluadorProPrc.dNumVinculacion);
            // The link list LastOne is reloaded only when the employee differs from the one seen
            // last; CodEmpleadoAnt records that employee.
            if (!_evaluadorProPrc.CodEmpleadoAnt.Equals(_evaluadorProPrc.dCodEmpleado))
                _evaluadorProPrc.LastOne = _evaluadorProPrc.bdLiq.VinculacionesListado(_evaluadorProPrc.dCodEmpleado, _evaluadorProPrc.dtFechaIniFrec, _evaluadorProPrc.dtFechaFinFrec);

            _evaluadorProPrc.CodEmpleadoAnt = _evaluadorProPrc.dCodEmpleado;


            // CargarVinculacion receives 1 for a Nomina process and 2 for any other.
            _evaluadorProPrc.bdLiq.CargarVinculacion((decimal)(configuracionProceso.Proceso == enumProcesoL.Nomina ? 1 : 2), false);
            if (_evaluadorProPrc.bdLiq.TablaVinculacion.Rows.Count == 0)
                throw new ApplicationException("No existen datos de Vinculacion");

            // The first row loaded is taken as the link; its entry dates feed both bdLiq and the
            // evaluator.
            _evaluadorProPrc.drVinculacion = (LiquidacionDs.VinculacionRow)_evaluadorProPrc.bdLiq.TablaVinculacion.Rows[0];
            _evaluadorProPrc.bdLiq.FechaIngreso = _evaluadorProPrc.drVinculacion.FechaIngresoEmpresa;
            _evaluadorProPrc.bdLiq.CodEmpleado = _evaluadorProPrc.drVinculacion.CodEmpleado;

            Motor.Auditoria.Pista(_evaluadorProPrc.drVinculacion.CodEmpleado, "CL", "Liquidacion", "E", string.Format("Inicio CodProceso={0}, CodNomina ={1}", _evaluadorProPrc.iCodProceso, _evaluadorProPrc.sCodNomina));

            _evaluadorProPrc.dtFechaIngreso = _evaluadorProPrc.drVinculacion.FechaIngresoEmpresa;
            _evaluadorProPrc.dtFechaIngresoNomina = _evaluadorProPrc.drVinculacion.FechaIngresoNomina;

            // Details are loaded from _fechaIniProceso to FechaFin, which ties this method to
            // CargarProcesosLiquidacion having run.
            _evaluadorProPrc.bdLiq.CargarVinculacionDet(_fechaIniProceso, _reliquidacionVinculacion.FechaFin, _evaluadorProPrc.iCodProceso, false);
            if (_evaluadorProPrc.bdLiq.TablaVinculacionDet.Rows.Count == 0)
                throw new ApplicationException("No existen datos de VinculacionDet");

            _evaluadorProPrc.bdLiq.CargarContrato();

            _evaluadorProPrc.IniciarLiquidarVinculacion();

            // Clears earlier individual reliquidation for the main nómina, link and process before
            // the per-process runs.
            _evaluadorProPrc.BorrarLiquidacionIndividualReliquidacion(_evaluadorProPrc.sCodNomina, _evaluadorProPrc.dNumVinculacion, (decimal)configuracionProceso.Proceso);
        }

        /// <summary>
        /// Re-points the evaluator at one historic process and sets its frequency bounds. It
        /// deletes that process's earlier reliquidation rows and loads its historic concepts, which
        /// decides _esIngresoTardio.
        /// </summary>
        public void IniciarReliquidacionVinculacionProceso(ConfiguracionProceso configuracionProceso)
        {
            _evaluadorProPrc.sCodNomina = configuracionProceso.CodNomina;
            _evaluadorProPrc.sCodNominaHist = configuracionProceso.CodNomina;
            _evaluadorProPrc.iCodProcesoLiquidacionDet = configuracionProceso.CodProcesoLiquidacionDet;
            _evaluadorProPrc.iCodProceso = configuracionProceso.Proceso;
            _evaluadorProPrc.oFechaCorte = configuracionProceso.FechaCorte;
            _evaluadorProPrc.oCodConceptoGrupo = configuracionProceso.CodConceptoGrupo;
            _evaluadorProPrc.sNominaRef = configuracionProceso.NominaRef;
            _evaluadorProPrc.EsProcesoParcial = configuracionProceso.EsProcesoParcial;
            _evaluadorProPrc.ProcesoPrincipal = configuracionProceso.ProcesoPrincipal;


            // Nomina takes its period bounds from DatosFrecuencia, read into locals and written
            // back; other processes use the cut-off date for both bounds and a string concept
            // group.
            if (_evaluadorProPrc.iCodProceso == enumProcesoL.Nomina)
            {
                var dtFechaIniFrec = _evaluadorProPrc.dtFechaIniFrec;
                var dtFechaFinFrec = _evaluadorProPrc.dtFechaFinFrec;
                _evaluadorProPrc.bdLiq.DatosFrecuencia(_evaluadorProPrc.sCodNomina, ref dtFechaIniFrec, ref dtFechaFinFrec);
                _evaluadorProPrc.dtFechaIniFrec = dtFechaIniFrec;
                _evaluadorProPrc.dtFechaFinFrec = dtFechaFinFrec;
            }
            else
            {
                _evaluadorProPrc.sCodConceptoGrupo = (string)_evaluadorProPrc.oCodConceptoGrupo;
                _evaluadorProPrc.dtFechaIniFrec = (DateTime)_evaluadorProPrc.oFechaCorte;
                _evaluadorProPrc.dtFechaFinFrec = (DateTime)_evaluadorProPrc.oFechaCorte;
            }

            // Deletes this process's rows before it is re-liquidated.
            _liquidarReliquidacionBD.BorrarLiquidacionReliquidacion(_reliquidacionVinculacion.NumVinculacion, configuracionProceso.CodNomina, (decimal)configuracionProceso.Proceso);

            // Reset so the flag read after LiquidarVinculacionSimple reflects only this process.
            _evaluadorProPrc.NominaProcesada = false;

            _liquidacionHistorica = CargarConceptosLiquidacionHistorica(_reliquidacionVinculacion.NumVinculacion, configuracionProceso.CodNomina, (decimal)configuracionProceso.Proceso);
            _evaluadorProPrc.LiquidacionHistorica = _liquidacionHistorica;
            // An empty history marks late entry, switching both save methods to "VN" rows and
            // skipping the search for missing concepts.
            _esIngresoTardio = _liquidacionHistorica.Count == 0;
        }


        /// <summary>
        /// Writes one row per concept difference through the evaluator's bdLiq, using and advancing
        /// the evaluator's iSec. When there was any difference it then writes the grouped rows.
        /// </summary>
        public void GuardarReliquidacionVinculacion()
        {
            string clave;

            //forma normal
            var consolidado = ProcesarReliquidacionVinculacion(_evaluadorProPrc.dNumVinculacion, _evaluadorProPrc.sCodNomina, (decimal)_evaluadorProPrc.iCodProceso);
            
            foreach (var itemConsolidado in consolidado)
            {
                _evaluadorProPrc.sCodConcepto = itemConsolidado.CodConcepto;

                // A concept whose rows net to zero is skipped, with RJ and VN counted positive and
                // other classes negative; an RJ of 100 and an RI of 100 for the same concept net
                // to 0, so both rows are skipped.
                if (consolidado.Where(x => x.CodConcepto == itemConsolidado.CodConcepto).Sum(x => x.Valor * (x.ClaseConcepto == "RJ" || x.ClaseConcepto == "VN" ? 1 : -1)) == 0)
                {
                    //verifica si el concepto da valor de 0
                    continue;
                }
                else if (_evaluadorProPrc.ConceptosNoAplica.Any(x => x.CodConcepto == itemConsolidado.CodConcepto))
                {
                    //verifica si hace parte de conceptos exceptuados
                    continue;
                }

                // The key and the insert use the main process's CodNomina, while the evaluator's
                // current sCodNomina goes in as a later argument.
                clave = _evaluadorProPrc.ClaveLiquidacion(itemConsolidado.CodConcepto, itemConsolidado.Fecha, dCodProceso == 30 ? enumProcedenciaL.Aportes : enumProcedenciaL.Definitiva, _evaluadorProPrc.ProcesoPrincipal.CodNomina, itemConsolidado.Valor);

                _evaluadorProPrc.bdLiq.InsertarLiquidacion(itemConsolidado.CodConcepto, itemConsolidado.Fecha, itemConsolidado.CodEsquema,
                dCodProceso == 30 ? enumProcedenciaL.Aportes : enumProcedenciaL.Definitiva, _evaluadorProPrc.ProcesoPrincipal.CodNomina, _evaluadorProPrc.iSec++, _evaluadorProPrc.dVinculacionDet, itemConsolidado.ClaseConcepto, itemConsolidado.TipoConcepto,
                _evaluadorProPrc.iCodProceso, 0, itemConsolidado.Valor, _evaluadorProPrc.dtFechaNomina,
                                           itemConsolidado.FechaIni, "P", clave, itemConsolidado.CodCentroCosto, _evaluadorProPrc.sCodNomina, DBNull.Value, DBNull.Value);

            }

            //forma pasaordinaria
            if (consolidado.Count > 0)
                GuardarReliquidacionVinculacionAgrupado();
        }


        /// <summary>
        /// Regroups the recalculated values into windows that end at each historic date and nets
        /// them per concept. It inserts them through a separate LiquidacionBD, checking deductions
        /// against income on the way. The sequence continues from the evaluator's iSec on a local
        /// copy, so the evaluator's counter is not advanced.
        /// </summary>
        public void GuardarReliquidacionVinculacionAgrupado()
        {
            DateTime? fechaIni = null;            
            string clave;
            int indiceFecha;

            List<LiquidacionConcepto> reliquidacionHistorica = new List<LiquidacionConcepto>();
            LiquidacionConcepto itemHistorico;

            List<ErrorEval> listaErrores = new List<ErrorEval>();

            var _liquidacionBD = new LiquidacionBD(Motor);

            try
            {
                var _codsecuencia = _evaluadorProPrc.iSec;

                _liquidacionBD.CodEmpleado = _evaluadorProPrc.bdLiq.CodEmpleado;
                _liquidacionBD.NumVinculacion = _evaluadorProPrc.bdLiq.NumVinculacion;

                // Reads the main nómina's reliquidation with the current nómina as reference and
                // column "valorini" in place of "valor".
                var liquidacionReliquidacion = CargarConceptosLiquidacionReliquidacion(_evaluadorProPrc.dNumVinculacion, _evaluadorProPrc.ProcesoPrincipal.CodNomina, (decimal)_evaluadorProPrc.iCodProceso, _evaluadorProPrc.sCodNomina, "valorini");


                List<DateTime> fechasReliquidacionHistorica;
                // Window end dates are distinct and ascending, leaving out "BONSE"; they come from
                // the history unless this is a late entry.
                if (!_esIngresoTardio)
                    fechasReliquidacionHistorica = _liquidacionHistorica.Where(x => x.CodConcepto != "BONSE").GroupBy(x => x.Fecha).Select(x => x.Key).OrderBy(x => x).ToList();
                else
                    fechasReliquidacionHistorica = liquidacionReliquidacion.Where(x => x.CodConcepto != "BONSE").GroupBy(x => x.Fecha).Select(x => x.Key).OrderBy(x => x).ToList();

                foreach (var fecha in fechasReliquidacionHistorica)
                {
                    indiceFecha = fechasReliquidacionHistorica.IndexOf(fecha);

                    // With end dates d1 < d2 < d3, the window for d2 runs from the day after d1
                    // through d2; the first window starts at the earliest recalculated date, or at
                    // d1 when there are none.
                    if (indiceFecha > 0)
                        fechaIni = fechasReliquidacionHistorica[indiceFecha - 1].AddDays(1);
                    else
                        fechaIni = liquidacionReliquidacion.Select(x => x.Fecha).DefaultIfEmpty(fecha).Min();

                    // Per concept in the window, values are summed with RJ/VN positive and others
                    // negative. Fecha is the latest date and FechaIni the earliest; type, scheme,
                    // cost centre and priority come from the last row in date order.
                    var agrupado = liquidacionReliquidacion.Where(x => x.Fecha >= fechaIni && x.Fecha <= fecha)
                        .OrderBy(x => x.Fecha)
                        .GroupBy(x => new { x.CodConcepto }

                        ).Select(x => new LiquidacionConcepto

                        {
                            CodConcepto = x.Key.CodConcepto,
                            Valor = x.Sum(y => y.Valor * (y.ClaseConcepto == "RJ" || y.ClaseConcepto == "VN" ? 1 : -1)),
                            Fecha = x.Max(y => y.Fecha),
                            FechaIni = x.Min(y => y.FechaIni),
                            TipoConcepto = x.LastOrDefault().TipoConcepto,
                            CodEsquema = x.LastOrDefault().CodEsquema,
                            CodCentroCosto = x.LastOrDefault().CodCentroCosto,
                            PrioridadDescuento = x.LastOrDefault().PrioridadDescuento
                        }
                    ).ToList();

                    foreach (var item in agrupado)
                    {
                        itemHistorico = new LiquidacionConcepto();
                        itemHistorico.CodConcepto = item.CodConcepto;

                        itemHistorico.Fecha = item.Fecha;
                        itemHistorico.FechaIni = item.FechaIni;
                        itemHistorico.CodEsquema = item.CodEsquema;
                        itemHistorico.CodCentroCosto = item.CodCentroCosto;

                        // Late entry gives "VN"; otherwise a positive net gives "RJ" and zero or
                        // negative gives "RI".
                        itemHistorico.ClaseConcepto = "VN";
                        if (!_esIngresoTardio)
                            itemHistorico.ClaseConcepto = item.Valor > 0 ? "RJ" : "RI";

                        // Example: a net of -50 on an "I" concept becomes class RI, type D, value
                        // 50 and priority 1; an RI on a "D" concept gets the negated absolute
                        // priority instead.
                        itemHistorico.TipoConcepto = CambiarNaturalezaConcepto(itemHistorico.ClaseConcepto, item.TipoConcepto);
                        itemHistorico.Valor = Math.Abs(item.Valor);
                        itemHistorico.PrioridadDescuento = itemHistorico.ClaseConcepto == "RI" && (item.TipoConcepto == "I" || item.TipoConcepto == "D") ? item.TipoConcepto == "I" ? 1 : -Math.Abs(item.PrioridadDescuento) : item.PrioridadDescuento;

                        reliquidacionHistorica.Add(itemHistorico);
                    }
                }

                // Running totals of income and deductions, checked as rows are taken in ascending
                // priority order.
                decimal devengos = 0, descuentos = 0, aplica;

                foreach (var itemConsolidado in reliquidacionHistorica.OrderBy(x => x.PrioridadDescuento))
                {
                    _evaluadorProPrc.sCodConcepto = itemConsolidado.CodConcepto;
                    if (itemConsolidado.TipoConcepto == "I")
                    { //valida si hay ingresos en periodo para poder hacer descuentos
                        devengos += itemConsolidado.Valor;
                    }
                    else if (itemConsolidado.TipoConcepto == "D")
                    {
                        // Example: income 100, deductions 80, value 30 and limit 0 give 100 - 110
                        // = -10 < 0, so a "P" warning is queued. The value still adds to
                        // deductions and the row is still inserted.
                        aplica = _evaluadorProPrc.ConfigurarLimiteDeduccion(_aplicarDobleLimite, itemConsolidado.CodConcepto);
                        if ((devengos - (descuentos + itemConsolidado.Valor)) < aplica)
                        {
                            listaErrores.Add(new ErrorEval("P", _evaluadorProPrc.dCodEmpleado, itemConsolidado.CodConcepto, itemConsolidado.CodEsquema, _evaluadorProPrc.iCodFormulaGrupo, $"Precaucion. Concepto no procesado por descuento negativo I={devengos} E={descuentos} V={itemConsolidado.Valor} N={_evaluadorProPrc.sNominaRef} Limite={aplica} "));
                            descuentos += itemConsolidado.Valor;
                        }
                        else
                            descuentos += itemConsolidado.Valor;
                    }

                    clave = _evaluadorProPrc.ClaveLiquidacion(itemConsolidado.CodConcepto, itemConsolidado.Fecha, dCodProceso == 30 ? enumProcedenciaL.Aportes : enumProcedenciaL.Definitiva, _evaluadorProPrc.ProcesoPrincipal.CodNomina, itemConsolidado.Valor);

                    // Inserts with the main process's code and nómina and the current sNominaRef,
                    // passing the value twice.
                    _liquidacionBD.InsertarLiquidacion(itemConsolidado.CodConcepto, itemConsolidado.Fecha, itemConsolidado.CodEsquema,
                    dCodProceso == 30 ? enumProcedenciaL.Aportes : enumProcedenciaL.Definitiva, _evaluadorProPrc.ProcesoPrincipal.CodNomina, _codsecuencia++, _evaluadorProPrc.dVinculacionDet, itemConsolidado.ClaseConcepto, itemConsolidado.TipoConcepto,
                    _evaluadorProPrc.ProcesoPrincipal.Proceso, itemConsolidado.Valor, itemConsolidado.Valor, _evaluadorProPrc.dtFechaNomina,
                                               itemConsolidado.FechaIni, "P", clave, itemConsolidado.CodCentroCosto, _evaluadorProPrc.sNominaRef, DBNull.Value, DBNull.Value);
                }

            }
            finally
            {
                // The local database helper is disposed even on failure; the queued warnings are
                // reported only when no exception escaped.
                _liquidacionBD.Dispose();
            }

            foreach (var item in listaErrores)
            {
                _evaluadorProPrc.InsertarMensaje(item.Tipo, $"[{item.CodConcepto}]{item.Error}");
            }
        }

        /// <summary>
        /// Compares the recalculated concepts of one process with _liquidacionHistorica and returns
        /// difference rows sorted by priority, then date. Rows with no change are dropped.
        /// </summary>
        private List<LiquidacionConcepto> ProcesarReliquidacionVinculacion(decimal numVinculacion, string codNomina, decimal codProceso)
        {
            string claseConcepto;
            string tipoConcepto, tipoConceptoTemp;
            decimal dValor, originalHist, prioridadConcepto;
            var liquidacionConsolidada = new List<LiquidacionConcepto>();

            var liquidacionReliquidacion = CargarConceptosLiquidacionReliquidacion(numVinculacion, codNomina, codProceso);

            //conceptos nuevos o modificados
            foreach (var item in liquidacionReliquidacion)
            {

                originalHist = 0;

                if (!_esIngresoTardio)
                {
                    // Matches history by concept and date, taking the first match; no match counts
                    // as 0.
                    LiquidacionConcepto what = _liquidacionHistorica.FirstOrDefault(x => x.CodConcepto == item.CodConcepto && x.Fecha == item.Fecha);
                    originalHist = what != null ? what.Valor : 0;
                }

                // New or changed values produce a row: history 100 and new 130 give RJ 30; history
                // 100 and new 70 give RI 30, and an "I" concept turns into "D".
                if (originalHist == 0 || originalHist != item.Valor)
                {
                    claseConcepto = "VN";
                    if (!_esIngresoTardio)
                        claseConcepto = originalHist <= item.Valor ? "RJ" : "RI";

                    tipoConcepto = CambiarNaturalezaConcepto(claseConcepto, item.TipoConcepto);
                    dValor = Math.Abs(item.Valor - originalHist);

                    prioridadConcepto = claseConcepto == "RI" && (item.TipoConcepto == "I" || item.TipoConcepto == "D") ? item.TipoConcepto == "I" ? 1 : -Math.Abs(item.PrioridadDescuento) : item.PrioridadDescuento;

                    liquidacionConsolidada.Add(new LiquidacionConcepto()
                    {
                        CodConcepto = item.CodConcepto,
                        TipoConcepto = tipoConcepto,
                        ClaseConcepto = claseConcepto,
                        Fecha = item.Fecha,
                        FechaIni = item.FechaIni,
                        Valor = dValor,
                        CodEsquema = item.CodEsquema,
                        CodCentroCosto = item.CodCentroCosto,
                        PrioridadDescuento = prioridadConcepto
                    });

                }
            }

            //conceptos faltantes
            if (!_esIngresoTardio)
            {
                // Historic rows with no recalculated row for the same concept and date are
                // reversed in full as RI, with income priority 1 and deductions at their negated
                // absolute priority.
                var perdidos = _liquidacionHistorica.Where(x => !liquidacionReliquidacion.Any(y => y.CodConcepto == x.CodConcepto && y.Fecha == x.Fecha));
                foreach (var item in perdidos)
                {
                    tipoConceptoTemp = "RI";

                    tipoConcepto = CambiarNaturalezaConcepto(tipoConceptoTemp, item.TipoConcepto);
                    prioridadConcepto = item.TipoConcepto == "I" || item.TipoConcepto == "D" ? item.TipoConcepto == "I" ? 1 : -Math.Abs(item.PrioridadDescuento) : item.PrioridadDescuento;

                    liquidacionConsolidada.Add(new LiquidacionConcepto()
                    {
                        CodConcepto = item.CodConcepto,
                        TipoConcepto = tipoConcepto,
                        ClaseConcepto = "RI",
                        Fecha = item.Fecha,
                        FechaIni = item.FechaIni,
                        Valor = item.Valor,
                        CodEsquema = item.CodEsquema,
                        CodCentroCosto = item.CodCentroCosto,
                        PrioridadDescuento = prioridadConcepto
                    });
                }
            }


            var resultado = liquidacionConsolidada.OrderBy(x => x.PrioridadDescuento).ThenBy(x => x.Fecha).ToList();

            return resultado;
        }



        private List<LiquidacionConcepto> CargarConceptosLiquidacionHistorica(decimal numVinculacion, string codNomina, decimal codProceso)
        {
            var reader = _liquidarReliquidacionBD.CargarConceptosLiquidacionHistorica(numVinculacion, codNomina, codProceso);
            var resultado = CargarConceptosLiquidacion(reader);

            return resultado;
        }

        private List<LiquidacionConcepto> CargarConceptosLiquidacion(decimal numVinculacion, string codNomina)
        {
            var reader = _liquidarReliquidacionBD.CargarConceptosLiquidacionNomina(numVinculacion, codNomina);
            var resultado = CargarConceptosLiquidacion(reader);

            return resultado;
        }

        /// <summary>
        /// Defaults to no reference nómina and column "valor"; the grouped save passes "valorini".
        /// </summary>
        private List<LiquidacionConcepto> CargarConceptosLiquidacionReliquidacion(decimal numVinculacion, string codNomina, decimal codProceso, string nominaRef = "", string campoValor = "valor")
        {
            var reader = _liquidarReliquidacionBD.CargarConceptosLiquidacionReliquidacion(numVinculacion, codNomina, codProceso, nominaRef, campoValor);
            var resultado = CargarConceptosLiquidacion(reader);

            return resultado;
        }

        /// <summary>
        /// Maps each row to a LiquidacionConcepto and returns an empty list for an empty table;
        /// DBNull in a cast column throws InvalidCastException.
        /// </summary>
        private List<LiquidacionConcepto> CargarConceptosLiquidacion(DataTable dt)
        {
            List<LiquidacionConcepto> _liquidacionConceptos = new List<LiquidacionConcepto>();
            if (dt.Rows.Count > 0)
            {
                _liquidacionConceptos = dt.AsEnumerable().Select(x => new LiquidacionConcepto()
                {
                    CodConcepto = x["codconcepto"].ToString(),
                    TipoConcepto = x["tipoconcepto"].ToString(),
                    ClaseConcepto = x["claseconcepto"].ToString(),
                    Fecha = (DateTime)x["fecha"],
                    FechaIni = (DateTime)x["fechaini"],
                    Valor = (decimal)x["valor"],
                    CodEsquema = (decimal)x["codesquema"],
                    CodCentroCosto = x["codcentrocosto"].ToString(),
                    PrioridadDescuento = (decimal)x["prioridaddescuento"],
                    CodProceso = (decimal)x["codproceso"]
                }).ToList();
            }

            return _liquidacionConceptos;
        }


        /// <summary>
        /// For "RI" only, swaps income "I" and deduction "D" so a reversal moves the amount the
        /// other way; every other class and type passes through unchanged.
        /// </summary>
        private string CambiarNaturalezaConcepto(string claseConcepto, string tipoConcepto)
        {

            if (claseConcepto == "RI")
            {
                if (tipoConcepto == "I")
                    return "D";
                else if (tipoConcepto == "D")
                    return "I";
                else
                    return tipoConcepto;
            }
            else
                return tipoConcepto;
        }

        #endregion
    }
}
