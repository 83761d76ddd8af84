/*
 * Runs a payroll liquidation from start to finish. A caller first calls IniciarLiquidarProceso,
 * which checks the permission, stores the run parameters in fields and gets or creates a status
 * record. The caller then calls Liquidar, directly or through its object-taking overload. Liquidar
 * reads the process header, loads settings into a LiquidacionConfigE alongside that read, and
 * hands the work to a retroactive, multi-period, reliquidation or ordinary evaluator depending on
 * the process type. Progress and errors are written to the status record through ProcesoEstadoPrc,
 * and the instance disposes itself at the end of Liquidar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using EvbeLio.CL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.CL.Proceso
{
    #region LiquidadorPrc

    /// <summary>
    /// Fields carry the run parameters from IniciarLiquidarProceso into Liquidar. After Dispose has
    /// set bdLiq and prcProcesoEstado to null, the instance cannot start another run.
    /// </summary>
    public class LiquidadorPrc : BasePrc
    {
        /// <summary>
        /// Data-access object created in the constructor. It also owns the formula, fraction and
        /// liquidation tables bound to fields by InstanciarObjetos.
        /// </summary>
        LiquidacionBD bdLiq;
        /// <summary>
        /// Built by IniciarConfiguraciones and passed to every evaluator. It is only assigned once
        /// configThread.Wait in Liquidar has returned.
        /// </summary>
        private EvbeLio.CL.Modelo.LiquidacionConfigE Configuracion;

        /// <summary>
        /// Id of the status record that every EstadoSet call in this class updates.
        /// </summary>
        long lCodProcesoEstado;
        DateTime dtFechaIniLiq, dtFechaFinLiq;
        /// <summary>
        /// Formula cache handed to every EvaluadorProPrc created here, including the ones running
        /// in parallel workers.
        /// </summary>
        Dictionary<string, FormulaLiqDs.FormulacionDataTable> HGCacheFormulacion;

        ProcesoEstadoPrc prcProcesoEstado;
        /// <summary>
        /// Worker count read from the app settings. A value above 1 sends ordinary runs to
        /// LiquidarVinculacionesAsync.
        /// </summary>
        int iLiqAsyncNumProcesos;
        /// <summary>
        /// bCancelarProceso is reset at the start of Liquidar and checked after the parallel loop
        /// to choose the final message. bEstadoPorFormula comes from configuration key -1.
        /// </summary>
        bool bCancelarProceso, bEstadoPorFormula = false;
        /// <summary>
        /// Error total summed across parallel evaluators with Interlocked.Add.
        /// </summary>
        int iErrorLiq;

        public string m_sErrMsg;
        Hashtable CacheFunciones, Simbolos, Funciones;
        ArrayList Errores;

        private string sCodConceptoGrupo = "";
        FormulaLiqDs.FormulacionDataTable dtFormulas;
        LiquidacionDs.LiqFraccionDataTable dtLiqFraccion;
        /// <summary>
        /// Filled by reference from DatosProcesoLiquidacion and unboxed later by process type. A
        /// null or wrongly typed value throws inside the surrounding try and ends as an error
        /// state.
        /// </summary>
        object oCodFrecuencia, oFechaCorte, oCodConceptoGrupo;
        Hashtable htColeccionConcepto;
        LiquidacionDs.LiquidacionDataTable dtLiq;
        /// <summary>
        /// Frequency dates, assigned in LiquidarVinculacionesAsync according to the process type.
        /// </summary>
        DateTime dtFechaIniFrec, dtFechaFinFrec;

        string sCodNomina;
        int iIniciarEn, iCodProcesoLiquidacionDet;
        bool bErroneos;

        enumProcedenciaL iCodProcedencia;
        enumProcesoL iCodProceso;
        string sProcOpcion, sProcLista;
        /// <summary>
        /// Defaults to 1 and is overwritten from setting 123 at the start of Liquidar. A
        /// non-numeric value makes decimal.Parse throw, and the catch turns that into an error
        /// state.
        /// </summary>
        decimal dPrioridadDescuentoError = 1;
        /// <summary>
        /// Position matrix loaded once before the parallel loop and shared by every worker.
        /// </summary>
        DataTable dtCargoMatriz;

        /// <summary>
        /// Employee range that stays zero unless the range overload of IniciarLiquidarProceso is
        /// used. Liquidar applies it only when both bounds are above zero.
        /// </summary>
        decimal _codEmpleadoIni;
        decimal _codEmpleadoFin;

        /// <summary>
        /// Allocates the caches and the data-access object. InstanciarObjetos must run after bdLiq
        /// is assigned because it reads that object's tables.
        /// </summary>
        public LiquidadorPrc(Motor Motor)
            : base(Motor)
        {
            CacheFunciones = new Hashtable(30);
            Simbolos = new Hashtable(100);
            Funciones = new Hashtable(100);
            Errores = new ArrayList();

            htColeccionConcepto = new Hashtable();
            bdLiq = new LiquidacionBD(Motor);
            HGCacheFormulacion = new Dictionary<string, FormulaLiqDs.FormulacionDataTable>();
            InstanciarObjetos();
        }

        /// <summary>
        /// Reads each setting by numeric key, with a fallback default. Yes/no flags are compared
        /// case-insensitively: most are true on "S", while keys 6049, 6129 and 6130 are inverted
        /// and are true on "N". A parse failure faults the task and surfaces at configThread.Wait
        /// as an AggregateException.
        /// </summary>
        private async System.Threading.Tasks.Task IniciarConfiguraciones()
        {
            decimal dValorMaximo = decimal.Parse((await Motor.LeerConfiguracionAsync(1163, "1000000000")).ToString());
            string  sMetodoVacAnualOMensual = await Motor.LeerConfiguracionAsync(6049, "S");
            string[] Palabra = (await Motor.LeerConfiguracionAsync(6101, "N")).Split(',');
            bool bAplicarDobleLimite = (await Motor.LeerConfiguracionAsync(1225, "N")).Equals("S", StringComparison.OrdinalIgnoreCase);
            string sFechaAplicacionLimite = await Motor.LeerConfiguracionAsync(1224, "2000/01/01");
            string sMensajeNeto = await Motor.LeerConfiguracionAsync(6098, "Precaucion. Empleado liquidado en neto cero (0)");
            string sNoPropConcepto = await Motor.LeerConfiguracionAsync(122, "");
            string sSumaEgresos = await Motor.LeerConfiguracionAsync(6131, "N");
            bool bVacacionesAnticiparPago = (await Motor.LeerConfiguracionAsync(137, "S")).Equals("S", StringComparison.OrdinalIgnoreCase);
            decimal NumDiasNoJustificados = (decimal)int.Parse(await Motor.LeerConfiguracionAsync(6143, "1"));
            bool bBorrarVacDerecho = (await Motor.LeerConfiguracionAsync(6049, "S")).Equals("N", StringComparison.OrdinalIgnoreCase);
            int iPeriodosAtras= int.Parse(await Motor.LeerConfiguracionAsync(1035, "2"));
            decimal dDiasConfigurados = decimal.Parse( await Motor.LeerConfiguracionAsync(1067, "360"));
            bool esAnticipado= (await Motor.LeerConfiguracionAsync(137, "S")).Equals("S", StringComparison.OrdinalIgnoreCase);
            bool bValidaDia31= (await Motor.LeerConfiguracionAsync(6129, "S")).Equals("N", StringComparison.OrdinalIgnoreCase);
            bool bContarDia31= (await Motor.LeerConfiguracionAsync(6130, "S")).Equals("N", StringComparison.OrdinalIgnoreCase);


            string sConceptoDiasTP = await Motor.LeerConfiguracionAsync(6176, "DIASL");
            string sConceptoValorTP = await Motor.LeerConfiguracionAsync(6177, "APTTER");
            string sConceptoTiempoServicio = await Motor.LeerConfiguracionAsync(6213, "TIESER");
            // A zero stored under 1101 gives 0 decimals. A zero under 6066 falls back to the
            // general value, so with 1101 = "2" and 6066 = "0" vacation rounding also gets 2.
            decimal dDecRedondeo = int.Parse((await Motor.LeerConfiguracionAsync(1101, "0")).ToString()) == 0 ? 0 : int.Parse((await Motor.LeerConfiguracionAsync(1101, "0")).ToString());
            decimal dDecRedondeoVac = int.Parse((await Motor.LeerConfiguracionAsync(6066, "0")).ToString()) == 0 ? dDecRedondeo : int.Parse((await Motor.LeerConfiguracionAsync(6066, "0")).ToString());
            // Negative settings become 2 decimals. A vacation value above 7 falls back to the
            // general one, so 6066 = "9" with 1101 = "2" gives 2.
            if (dDecRedondeo < 0) dDecRedondeo = 2;
            if (dDecRedondeoVac < 0) dDecRedondeoVac = 2;
            if (dDecRedondeoVac > 7) dDecRedondeoVac = dDecRedondeo;
            // Synchronous table loads from the data layer, done before the remaining flag reads.
            DataTable dtConceptosSumTiempoServicio = bdLiq.CargarConceptosSumTiempoServicio();
            DataTable dtConceptosReiTiempoServicio = bdLiq.CargarConceptosReiTiempoServicio();

            // Any value under key -1 other than exactly "N" turns on state-by-formula.
            bEstadoPorFormula = (await Motor.LeerConfiguracionAsync(-1, "N")=="N" ? 0 : 1) != 0;
            // These three come from the principal configuration through synchronous calls and are
            // passed on as raw strings.
            string esCtrlLiqInact = Motor.LeerConfiguracionPrincipal(19, "N");
            string esCtrlLiqInactRestric = Motor.LeerConfiguracionPrincipal(20, "N");
            string esCtrlValidaLimiteValorNovPer = Motor.LeerConfiguracionPrincipal(21, "N");

            // The arguments are positional, so their order must match the LiquidacionConfigE
            // constructor.
            Configuracion = new EvbeLio.CL.Modelo.LiquidacionConfigE(dValorMaximo, sMetodoVacAnualOMensual, Palabra, bAplicarDobleLimite,
                sFechaAplicacionLimite, sMensajeNeto, sNoPropConcepto, sSumaEgresos, bVacacionesAnticiparPago, NumDiasNoJustificados, bBorrarVacDerecho,
                iPeriodosAtras, dDiasConfigurados, esAnticipado, bValidaDia31, bContarDia31, sConceptoDiasTP,
                sConceptoValorTP, sConceptoTiempoServicio, dDecRedondeo, dDecRedondeoVac, dtConceptosSumTiempoServicio, dtConceptosReiTiempoServicio, bEstadoPorFormula,
                esCtrlLiqInact, esCtrlLiqInactRestric, esCtrlValidaLimiteValorNovPer);
        }

        #region IniciarLiquidarProceso

        /// <summary>
        /// Must be called before Liquidar, which relies on prcProcesoEstado and the stored
        /// parameters. A positive lCodProceso reuses an existing status record. Otherwise a new
        /// "LQ" record is created whose text uses spaces for the commas in the list: nomina N1,
        /// option X and list "5,7" give "Liquidacion=N1 X=5 7".
        /// </summary>
        public long IniciarLiquidarProceso(string Opcion, string Lista, string CodNomina, int CodProcesoLiquidacionDet, int IniciarEn, bool Erroneos, long lCodProceso = 0)
        {
            Motor.Seguridad.Permiso("Liquidar", "E");
            sProcOpcion = Opcion;
            sProcLista = Lista;
            sCodNomina = CodNomina; iIniciarEn = IniciarEn; bErroneos = Erroneos; iCodProcesoLiquidacionDet = CodProcesoLiquidacionDet;
            prcProcesoEstado = new ProcesoEstadoPrc(Motor);

            if (lCodProceso > 0) lCodProcesoEstado = lCodProceso;
            else lCodProcesoEstado = prcProcesoEstado.Nuevo($"Liquidacion={CodNomina} {Opcion}={Lista.Replace(",", " ")}", "LQ");

            return lCodProcesoEstado;
        }

        /// <summary>
        /// Liquida desde el empleado inicial al empleado final sin importar la próxima fecha de liquidación.
        /// </summary>
        public long IniciarLiquidarProceso(string Opcion, string Lista, string CodNomina, int CodProcesoLiquidacionDet, int IniciarEn, bool Erroneos, decimal codEmpleadoIni, decimal codEmpleadoFin, long lCodProceso = 0)
        {
            // Stores the same fields as the other overload, plus the employee bounds that Liquidar
            // later passes to the range overload of the evaluator.
            Motor.Seguridad.Permiso("Liquidar", "E");
            sProcOpcion = Opcion;
            sProcLista = Lista;
            sCodNomina = CodNomina; iIniciarEn = IniciarEn; bErroneos = Erroneos; iCodProcesoLiquidacionDet = CodProcesoLiquidacionDet;
            _codEmpleadoIni = codEmpleadoIni;
            _codEmpleadoFin = codEmpleadoFin;
            prcProcesoEstado = new ProcesoEstadoPrc(Motor);

            if (lCodProceso > 0) lCodProcesoEstado = lCodProceso;
            else lCodProcesoEstado = prcProcesoEstado.Nuevo($"Liquidacion={CodNomina} {Opcion}={Lista.Replace(",", " ")}", "LQ");

            return lCodProcesoEstado;
        }


        /// <summary>
        /// Takes one ignored object so it fits delegates such as WaitCallback or
        /// ParameterizedThreadStart.
        /// </summary>
        public void Liquidar(object o) { Liquidar(); }

        /// <summary>
        /// Resets the counters, checks the permission again and reads the process header. It then
        /// picks the evaluator from the process type, and any exception becomes an "E" status with
        /// the exception message.
        /// </summary>
        public void Liquidar()
        {
            iErrorLiq = 0;
            bCancelarProceso = false;

            try
            {
                Motor.Seguridad.Permiso("Liquidar", "E"); 
                dPrioridadDescuentoError = decimal.Parse(Motor.LeerConfiguracion(123, "1"));

                // Settings load while the status is set and the header is read. The Wait further
                // down blocks until Configuracion exists.
                var configThread = IniciarConfiguraciones();
                    
                string sEstadoProceso = "";
                int iProceso = 0;
                oCodFrecuencia = null; oFechaCorte = null; oCodConceptoGrupo = null;
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Cargando datos proceso", 0);
                bdLiq.DatosProcesoLiquidacion(sCodNomina, iCodProcesoLiquidacionDet, ref sEstadoProceso, ref iProceso, ref oCodFrecuencia, ref oFechaCorte, ref oCodConceptoGrupo);
                // Only processes in state "P" or "E" can be liquidated. Any other state is
                // recorded as an error and the method returns.
                if (sEstadoProceso != "P" && sEstadoProceso != "E")
                {
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", "No se puede liquidar un proceso de liquidacion en estado " + sEstadoProceso, 0);
                    return;
                }
                iCodProceso = (enumProcesoL)iProceso;
                bool esErroneo = false;
                // A process already in state "E" is passed to the ordinary evaluator as a rerun of
                // erroneous records.
                if (sEstadoProceso== "E")
                {
                    esErroneo = true;
                }
                configThread.Wait();



                // The three retroactive types use the multi-period retroactive runner when setting
                // 6252 is "S", and otherwise the evaluator's own retroactive routine.
                if (iCodProceso == enumProcesoL.cProcesoLiq_RetroactivoVac || iCodProceso == enumProcesoL.cProcesoLiq_Retroactivos || iCodProceso == enumProcesoL.cProcesoLiq_RetroactivosCorridos)
                {
                    bool isRetroactivoMultiperiodo = Motor.LeerConfiguracion(6252, "N") == "S";
                    if (isRetroactivoMultiperiodo)
                    {
                        using (var prc = new LiquidarRetroactivoPrc(Motor))
                        {
                            // Packs the current fields into a ConfiguracionProceso for the
                            // separate runner.
                            var cfg = this.CargarConfiguracionProceso();
                            prc.EjecutarRetroactivos(Configuracion, cfg);
                        }
                    }
                    else
                    {
                        using (var prc = new EvaluadorProPrc(Motor, Configuracion, HGCacheFormulacion))
                        {
                            prc.IniciarLiquidarProceso(sProcOpcion, sProcLista, sCodNomina, iCodProcesoLiquidacionDet, iIniciarEn,
                                                bErroneos, lCodProcesoEstado, dtFechaIniFrec, dtFechaFinFrec, iCodProcedencia, iCodProceso,
                                                bEstadoPorFormula, lCodProcesoEstado, dPrioridadDescuentoError,
                                                sCodConceptoGrupo, oCodFrecuencia, oFechaCorte, oCodConceptoGrupo, null);
                            prc.LiquidarRetroActivos();
                        }
                    }
                }
                else if (iCodProceso == enumProcesoL.cProcesoL_VinculacionesMultiperiodo)
                {
                    // Multi-period processes use the evaluator with a null position matrix and run
                    // its multi-period routine.
                    using (var prc = new EvaluadorProPrc(Motor, Configuracion, HGCacheFormulacion))
                    {
                        prc.IniciarLiquidarProceso(sProcOpcion, sProcLista, sCodNomina, iCodProcesoLiquidacionDet, iIniciarEn,
                                            bErroneos, lCodProcesoEstado, dtFechaIniFrec, dtFechaFinFrec, iCodProcedencia, iCodProceso,
                                            bEstadoPorFormula, lCodProcesoEstado, dPrioridadDescuentoError,
                                            sCodConceptoGrupo, oCodFrecuencia, oFechaCorte, oCodConceptoGrupo, null);
                        prc.LiqMultiPeriodoVinculaciones();
                    }
                }
                else if (iCodProceso == enumProcesoL.cProcesoLiq_Reliquidacion || iCodProceso == enumProcesoL.cProcesoLiq_ReliquidacionRet)
                {
                    // Both reliquidation types go to the reliquidation runner with the same
                    // configuration snapshot.
                    using (var prc = new LiquidarReliquidacionPrc(Motor))
                    {
                        var cfg = this.CargarConfiguracionProceso();
                        prc.EjecutarReliquidaciones(Configuracion, cfg);
                    }
                }
                else
                {
                    iLiqAsyncNumProcesos = 1;
                    // TryParse writes 0 when the setting is missing or not numeric, which replaces
                    // the 1 assigned just before it. Any value of 1 or less therefore takes the
                    // sequential branch.
                    int.TryParse(System.Configuration.ConfigurationManager.AppSettings["LiquidacionAsincronaCantidadProcesos"], out iLiqAsyncNumProcesos);
                    if (iLiqAsyncNumProcesos > 1)
                    {
                        LiquidarVinculacionesAsync();
                    }
                    else
                    {
                        using (var prc = new EvaluadorProPrc(Motor, Configuracion, HGCacheFormulacion))
                        {
                            // The range overload is used only when both bounds are positive.
                            // Otherwise the evaluator selects employees from the option and list
                            // alone.
                            if (_codEmpleadoIni > 0 && _codEmpleadoFin > 0)
                            {
                                prc.IniciarLiquidarProceso(sProcOpcion, sProcLista, sCodNomina, iCodProcesoLiquidacionDet, iIniciarEn,
                                            bErroneos, lCodProcesoEstado, dtFechaIniFrec, dtFechaFinFrec, iCodProcedencia, iCodProceso,
                                            bEstadoPorFormula, lCodProcesoEstado, dPrioridadDescuentoError, sCodConceptoGrupo,
                                            oCodFrecuencia, oFechaCorte, oCodConceptoGrupo, null, _codEmpleadoIni, _codEmpleadoFin, esErroneo);
                            }
                            else
                            {
                                prc.IniciarLiquidarProceso(sProcOpcion, sProcLista, sCodNomina, iCodProcesoLiquidacionDet, iIniciarEn,
                                            bErroneos, lCodProcesoEstado, dtFechaIniFrec, dtFechaFinFrec, iCodProcedencia, iCodProceso,
                                            bEstadoPorFormula, lCodProcesoEstado, dPrioridadDescuentoError, sCodConceptoGrupo,
                                            oCodFrecuencia, oFechaCorte, oCodConceptoGrupo, null, esErroneo);
                            }
                            prc.LiquidarVinculaciones();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Records the failure on the status record; Dispose still runs afterwards.
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", ex.Message, 0);
            }
            // Releases the data-access object, the formula table and the status helper, and sets
            // them to null.
            Dispose(true);
        }

        /// <summary>
        /// Parallel path for ordinary runs. It loads the list of vinculaciones for the process
        /// type, then liquidates each row on its own evaluator and Motor, up to
        /// iLiqAsyncNumProcesos at a time.
        /// </summary>
        private void LiquidarVinculacionesAsync()
        {
            LiquidacionDs.VinculacionListaDataTable dtVinc; int iTotalRegs = 0;
            try
            {

                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Cargando vinculaciones a liquidar", 0);
                // Novedades take their dates from the frequency record. Every other type uses the
                // cutoff date for both ends, and its procedencia is the process enum value cast
                // directly.
                if (iCodProceso == enumProcesoL.cProcesoL_Novedades)
                {
                    iCodProcedencia = enumProcedenciaL.cProcedenciaL_Novedades;
                    bdLiq.DatosFrecuencia((decimal)oCodFrecuencia, ref dtFechaIniFrec, ref dtFechaFinFrec);
                }
                else
                {
                    iCodProcedencia = (enumProcedenciaL)iCodProceso;
                    sCodConceptoGrupo = (string)oCodConceptoGrupo;
                    dtFechaIniFrec = (DateTime)oFechaCorte;
                    dtFechaFinFrec = (DateTime)oFechaCorte;
                }

                switch (iCodProceso)
                {
                    // Cesantías run from January 1 of the cutoff's year up to the cutoff date.
                    case enumProcesoL.cProcesoL_Cesantias:
                        dtFechaIniFrec = new DateTime(dtFechaFinFrec.Year, 1, 1);
                        bdLiq.CargarVinculacionLista(dtFechaIniFrec, dtFechaFinFrec, sProcOpcion, sProcLista, bErroneos, (int)iCodProceso, sCodNomina);
                        break;
                    case enumProcesoL.cProcesoL_MovimientoProgramado:
                        bdLiq.CargarVinculacionListaActivos((DateTime)oFechaCorte, sProcOpcion, sProcLista, bErroneos, (int)iCodProceso, sCodNomina);
                        break;
                    case enumProcesoL.cProcesoL_Embargos:
                        bdLiq.CargarVinculacionLista((DateTime)oFechaCorte, sProcOpcion, sProcLista, bErroneos, (int)iCodProceso, sCodNomina);
                        break;
                    case enumProcesoL.cProcesoL_Novedades:
                        bdLiq.CargarVinculacionLista(sProcOpcion, sProcLista, bErroneos, (int)iCodProceso, (decimal)oCodFrecuencia, sCodNomina);
                        break;
                    // Afiliaciones pass both the cutoff and dtFechaIniLiq to a separate list
                    // query.
                    case enumProcesoL.cProcesoLiq_Afiliaciones:
                        bdLiq.CargarVinculacionLiqDefDesligadaLista((DateTime)oFechaCorte, dtFechaIniLiq, sProcOpcion, sProcLista, bErroneos, (int)iCodProceso, sCodNomina);
                        break;

                    default:
                        bdLiq.CargarVinculacionLista(sProcOpcion, sProcLista, bErroneos, (int)iCodProceso, sCodNomina);
                        break;
                }
                // Each load above fills bdLiq.TablaVinculacionLista, which is read here whatever
                // the branch.
                iTotalRegs = bdLiq.TablaVinculacionLista.Rows.Count;
                dtVinc = bdLiq.TablaVinculacionLista;

                // The matrix is loaded only when there is at least one vinculación, using the
                // start date as its reference.
                if (iTotalRegs > 0) dtCargoMatriz = bdLiq.ObtenerCargoMatriz(dtFechaIniFrec);

                long lContEmpleado = 0;
                // iIniciarEn is a 1-based resume position. With 50 rows, IniciarEn 1 processes
                // indexes 0 to 49 and IniciarEn 11 processes 10 to 49. A start at or past the end
                // runs no iterations.
                Parallel.For(iIniciarEn - 1, iTotalRegs, new ParallelOptions() { MaxDegreeOfParallelism = iLiqAsyncNumProcesos },
                    (i) =>
                {
                    // Atomic counter used for progress messages. It counts completions as they
                    // start, not in row order.
                    long lNumEmpleado = Interlocked.Increment(ref lContEmpleado);
                    // Each iteration builds its own Motor from the same certificate, so parallel
                    // evaluators do not share one Motor instance.
                    Motor mdMotor = new Motor(Motor.Certificado);
                    var drVinc = dtVinc[i];
                    using (var prc = new EvaluadorProPrc(mdMotor, Configuracion, HGCacheFormulacion))
                    {
                        prc.IniciarLiquidarProceso(sProcOpcion, sProcLista, sCodNomina, iCodProcesoLiquidacionDet, iIniciarEn,
                            bErroneos, lCodProcesoEstado, dtFechaIniFrec, dtFechaFinFrec, iCodProcedencia, iCodProceso, 
                            bEstadoPorFormula, lCodProcesoEstado, dPrioridadDescuentoError, sCodConceptoGrupo,
                            oCodFrecuencia, oFechaCorte, oCodConceptoGrupo, dtCargoMatriz);
                        prc.LiquidarVinculacion(drVinc.NumVinculacion, sCodNomina);
                        // Adds this worker's errors to the shared total without a lock.
                        Interlocked.Add(ref iErrorLiq, prc.iErrorLiq);
                    }
                    mdMotor = null;
                    // Progress uses long integer division: the 9th worker of 50 reports (9 + 1) *
                    // 100 / 50 = 20 percent.
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", $"Liquidada vinculacion {drVinc.NumVinculacion}({lNumEmpleado} de {iTotalRegs}). Errores={iErrorLiq}", (lNumEmpleado + 1) * 100 / (iTotalRegs));
                });

                // Runs after every iteration has finished, because Parallel.For returns only when
                // all workers are done.
                if (bCancelarProceso) prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Proceso Cancelado", 0);
                else prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Terminado", 100);
            }
            catch (Exception objError)
            {
                // Logs the full exception and stores its complete text, stack trace included, as
                // the error status.
                UtilHG.EventoCatch(objError);
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", objError.ToString(), 0);
            }
        }

        #endregion

        #region Inicializar

        /// <summary>
        /// Binds the formula, fraction and liquidation tables of bdLiq to fields. The cast assumes
        /// the "Liquidacion" table in the dataset is typed.
        /// </summary>
        private void InstanciarObjetos()
        {
            bdLiq.InstanciarObjetos();
            dtFormulas = bdLiq.TablaFormulacion;
            dtLiqFraccion = bdLiq.TablaLiqFraccion;
            dtLiq = (LiquidacionDs.LiquidacionDataTable)bdLiq.dsLiquidacion.Tables["Liquidacion"];
        }


        /// <summary>
        /// Disposes only when disposing is true, but always sets the three references to null
        /// before the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdLiq.Dispose();
                dtFormulas.Dispose();
                if (prcProcesoEstado != null) prcProcesoEstado.Dispose();
            }
            bdLiq = null; dtFormulas = null; prcProcesoEstado = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Snapshot of the run fields for the retroactive and reliquidation runners;
        /// EsProcesoParcial is always false here.
        /// </summary>
        private ConfiguracionProceso CargarConfiguracionProceso()
        {
            ConfiguracionProceso cfg = new ConfiguracionProceso()
            {
                Opcion = sProcOpcion,
                Lista = sProcLista,
                CodNomina = sCodNomina,
                IniciarEn = iIniciarEn,
                Erroneos = bErroneos,
                CodProcesoLiquidacionDet = iCodProcesoLiquidacionDet,
                CodProceso = lCodProcesoEstado,
                Proceso = iCodProceso,
                CodFrecuencia = oCodFrecuencia,
                FechaCorte = oFechaCorte,
                CodConceptoGrupo = oCodConceptoGrupo,
                PrioridadDescuentoError = dPrioridadDescuentoError,
                EstadoPorFormula = bEstadoPorFormula,
                EsProcesoParcial = false
            };
            return cfg;
        }
        /// <summary>
        /// Delegates straight to the data layer, so it only works before Liquidar has disposed
        /// bdLiq.
        /// </summary>
        public List<Modelo.LiquidacionRango_M> ObtenerRangosParaDividirLiquidacion(decimal dividirEn, string opcion, string lista)
        {
            return this.bdLiq.ObtenerRangosParaDividirLiquidacion(dividirEn, opcion, lista);
        }
        #endregion

    }

    #endregion
}
