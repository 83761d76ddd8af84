/*
 * Holds the state and the setup, vacation-right and formula-evaluation steps of a liquidation
 * evaluator built on BasePrc. All data access goes through the single LiquidacionBD created in the
 * constructor (bdLiq), and its tables are shared by the methods through fields. The class carries
 * the Obsolete attribute with its error flag set, so code that references it fails to compile and
 * is pointed to EvaluadorProPrc. For each vinculacion, IniciarLiquidarVinculacion resets totals
 * and registers the liquidation header, IniciarFormulas clears the formula rows, EvaluarFormulas
 * fills each row's Valor, and GuardarCosteoLiquidacion reads those values back. The two
 * VerificarVacacionesDerecho overloads extend the stored vacation-right periods up to
 * dtFechaFinLiq, and both use CalcularFechaFin to find each period end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.BD;

using EvbeLio.PE.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.FM.Modelo;
using System.IO;
using System.Configuration;

namespace EvbeLio.CL.Proceso
{
    [Obsolete("Usar EvaluadorProPrc", true)]
    public partial class EvaluadorPrc : BasePrc
    {
        #region Variables
        // Para logging
        private DateTime logTempTimeIni = DateTime.MinValue;
        private DateTime logTempTimeFin = DateTime.MinValue;
        /// <summary>
        /// Writer over liquidacion.csv, opened by the constructor and released in Dispose; it is
        /// set to null there so it cannot be written after disposal.
        /// </summary>
        private StreamWriter logTemp = null;
        int iSec = 0;

        const char PREFIJO_SYMBOL = '~';
        const char PREFIJO_FUNCION = '@';
        const char PREFIJO_CADENA = '^';
        const char UNARY_NEG = ':';
        const string UNARY_NEG_STR = ":";

        const string CS_VACNS = "VACNS";
        const string CS_VACDI = "VACDI";
        const string CS_VACEX = "VACEX";
        const string CS_VACED = "VACED";
        const string CS_VTDP = "VTDP";
        const string CS_VNPD = "VNPD";
        const string CS_VNPT = "VNPT";
        const string CS_DIASL = "DIASL";
        const string CS_LIMND = "LIMND";
        const string CS_LIMND2 = "LIMND2";
        const string CS_PACON = "PACON";
        const string CS_DIASC = "DIASC";
        const string CS_DNLAB = "DNLAB";

        /// <summary>
        /// Created empty in the constructor; it maps a string key to a formula table.
        /// </summary>
        Dictionary<string, FormulaLiqDs.FormulacionDataTable> HGCacheFormulacion;

        /// <summary>
        /// When true, EvaluarFormulas reports each concept it processes through prcProcesoEstado
        /// under lCodProcesoEstado.
        /// </summary>
        bool bEstadoPorFormula = false;
        bool bPropRetroactivo;
        bool bAcumularSaldo;
        string sFormulasCargadas = "";
        string sCodConceptoGrupo = "";

        /// <summary>
        /// Key of the single-entry cache used by VacacionesMetodoDiasPeriodo; dDiasPeriodoActual
        /// holds the value cached for this key.
        /// </summary>
        decimal dCodVacacionesMetodoActual = 0;
        /// <summary>
        /// Period length last read for dCodVacacionesMetodoActual; both start at 0, so a request
        /// for method 0 returns 0 without querying.
        /// </summary>
        decimal dDiasPeriodoActual = 0;
        decimal dDiasMinPeriodoActual = 0;
        decimal dDecRedondeoVac = 0;
        decimal dDecRedondeo = 0;
        decimal dMetodoRedondeo = 5;
        decimal dMetodoRedondeoAnterior = 5;
        decimal dDecRedondeoAnterior = 0;
        decimal dPropRetroactivo;
        decimal dLimiteDiferenciaRetroactivo;
        long lCodProcesoEstado;
        ProcesoEstadoPrc prcProcesoEstado;
        bool bCancelarProceso;

        string esCtrlLiqInact = string.Empty;
        string esCtrlLiqInactRestric = string.Empty;
        string esCtrlValidaLimiteValorNovPer = string.Empty;
        int iSecMensaje = 1;
        string sToken;
        string sFuncionNovedad = null;

        bool bLiqDef = false;
        bool bLiqDefAtrasada = false;
        bool bLiqDefDiasNeg = false;
        bool bRetiroDesligar = false;
        bool bUltimoDiaLiq = false;
        decimal dCodEmpleado = 0;
        decimal dCodEsquema = 0;
        decimal iCodFormulaGrupo=0;


        int iErrorLiq;
        public string m_sErrMsg;

        Hashtable CacheFunciones;  // Cache del concepto almacenando CodConcepto, Nombre de Variable
        Hashtable Simbolos;    		// Simbolos custom
        Hashtable Funciones;    		// Funciones custom
        /// <summary>
        /// Recreated empty for every vinculacion in IniciarLiquidarVinculacion, so balances never
        /// carry over from one vinculacion to the next.
        /// </summary>
        Hashtable SaldoConcepto;      // control de la base para % para la formula vigente - usado en cuando tipo = %
        /// <summary>
        /// Copied into each formula row's PrioridadDescuento2 by EvaluarFormulas, but only while it
        /// is greater than zero.
        /// </summary>
        long lPrioridadDescuento2 = 0;
        decimal dPrioridadDescuentoError = 1;

        ArrayList Errores;
        FormulaLiqDs.FormulacionDataTable dtFormulas;
        LiquidacionDs.LiqFraccionDataTable dtLiqFraccion;
        DateTime dtFechaIniRetroactivo;

        decimal dPorcCargo;
        decimal dPorcEncargo;
        decimal dPorcCargoParcial;
        decimal dPorcEncargoParcial;
        bool bEncargo;
        bool bHayReajuste = false;
        object oCodFrecuencia;
        object oFechaCorte;
        object oCodConceptoGrupo;
        string sCodCosteoProceso = "";

        decimal dTotalIngresos;
        decimal dTotalEgresos;
        decimal dLimND;
        decimal dLimND2;
        decimal dLimiteRevisar;
        decimal dValorMaximo = 1000000000;
        string sMetodoVacAnualOMensual = string.Empty;

        /// <summary>
        /// ValidaAusentismo reads entries 0 and 1, so the array must be assigned with at least two
        /// elements before that method runs.
        /// </summary>
        string[] Palabra = null;

        Hashtable htColeccionConcepto;

        bool bAplicarDobleLimite = false;
        string sFechaAplicacionLimite = string.Empty;
        string sMensajeNeto = string.Empty;
        string sNoPropConcepto = string.Empty;
        string sSumaEgresos = string.Empty;

        /// <summary>
        /// Single data-access object that owns the liquidation dataset; dtFormulas, dtLiqFraccion
        /// and dtLiq are references to its tables taken in InstanciarObjetos.
        /// </summary>
        public LiquidacionBD bdLiq;
        LiquidacionDs.LiquidacionDataTable dtLiq;

        DateTime dtFechaIniLiq;
        DateTime dtFechaFinLiq;
        DateTime dtFechaIniFrec;
        DateTime dtFechaFinFrec;
        DateTime dtFechaMinLiq;
        DateTime dtFechaMaxLiq;

        DateTime dtFechaRetiro;
        DateTime dtFechaNomina;
        DateTime dtFechaAplicacionLimite;
        DateTime dtInicio;
        DateTime dtFechaNominaHist;

        string sCodConcepto;
        DateTime dFechaOcurrencia;
        string sCodNomina;
        string sCodNominaHist;
        int iIniciarEn;
        bool bErroneos;
        int iCodProcesoLiquidacionDet;
        decimal dNumVinculacion;
        decimal dNumVincAnt;
        decimal dVinculacionDet;
        DateTime dtFechaIngreso;
        DateTime dtFechaIngresoNomina;
        decimal dRefNumvinculacion;

        enumProcedenciaL iCodProcedencia;
        enumProcesoL iCodProceso;
        string sProcOpcion;
        string sProcLista;
        DateTime dtFechaCorte;
        DateTime dtFechaConcepto;
        bool bVacacionesAnticiparPago = true;
 
        int NumDiasNoJustificados = 1;
        bool bBorrarVacDerecho = false;

        /// <summary>
        /// numero de periodos que contempla la validacion de vacaciones acumuladas
        /// </summary>
        int iPeriodosAtras = 2;

        /// <summary>
        /// numero de dias configurados
        /// </summary>
        decimal dDiasConfigurados = 360;

        /// <summary>
        /// anticipo online
        /// </summary>
        bool esAnticipado = true;

        /// <summary>
        /// si el dia corresponde al 31 y es valido o no para contimuar en la marca
        /// </summary>
        bool bValidaDia31 = false;
        bool bContarDia31 = false;

        string sConceptoDiasTP = string.Empty;
        string sConceptoValorTP = string.Empty;
        string sConceptoTiempoServicio = string.Empty;
        DataTable dtConceptosSumTiempoServicio = null;
        DataTable dtConceptosReiTiempoServicio = null;
        string sCodConceptoBasePorcentaje = "";
        public bool bInactivos = false;

        decimal dValorTotalTP = 0;
        decimal dCodEmpleadoTP = 0;
        decimal dDiasTiempoServicio = 0;
        decimal dDiasRTiempoServicio = 0;
        decimal dCodEmpleadoTiempoServicio = 0;

        int diasDescansoRemunerado = 0;

        /// <summary>
        /// Current vinculacion row; both vacation-right methods and ValidaAusentismo read it
        /// without a null check, so it must be loaded before they run.
        /// </summary>
        LiquidacionDs.VinculacionRow drVinculacion;
        /// <summary>
        /// Chosen by IniciarLiquidarVinculacion as the detail row that is in force at the end of
        /// the frequency period.
        /// </summary>
        LiquidacionDs.VinculacionDetRow drVincDetActual;
        LiquidacionDs.VinculacionDetRow drVinculacionDet;
        LiquidacionDs.ContratoRow drContrato;
        DataTable dtCargoMatriz;
        decimal dMultiplicador;
        string sNominaRef;
        /// <summary>
        /// Rounding setting of the formula being evaluated, parsed from the row's Redondeo column
        /// just before DoEvaluate runs.
        /// </summary>
        decimal dAplicaRedondeo;
        #endregion

        #region constructor
        /// <summary>
        /// Builds the caches and bdLiq before InstanciarObjetos, because that method calls bdLiq
        /// and copies references to its tables. It also prepares an empty liquidacion.csv under the
        /// PathArchivos app setting. If the setting is missing, Path.Combine receives null and
        /// throws ArgumentNullException.
        /// </summary>
        public EvaluadorPrc(Motor Motor)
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
            string sLogFileTemp = Path.Combine(ConfigurationManager.AppSettings["PathArchivos"], "liquidacion.csv");
            // Any earlier log file is deleted and an empty one is created, so each new evaluator
            // starts with a fresh file.
            if (System.IO.File.Exists(sLogFileTemp))
                System.IO.File.Delete(sLogFileTemp);
            // Close releases the handle returned by File.Create; the StreamWriter opened on the
            // next line could not open the same path while that handle was still held.
            System.IO.File.Create(sLogFileTemp).Close();
            logTemp = new StreamWriter(sLogFileTemp, false);
        }

        /// <summary>
        /// Must run after bdLiq exists. It asks bdLiq to build its objects and then keeps direct
        /// references to the formula, fraction and liquidation tables for later use.
        /// </summary>
        private void InstanciarObjetos()
        {
            bdLiq.InstanciarObjetos();
            dtFormulas = bdLiq.TablaFormulacion;
            dtLiqFraccion = bdLiq.TablaLiqFraccion;
            dtLiq = bdLiq.dsLiquidacion.Liquidacion;
        }

        /// <summary>
        /// Managed objects are disposed only when disposing is true, but the references are nulled
        /// in both cases. After this call the evaluator cannot reach bdLiq or its tables.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdLiq.Dispose();
                dtFormulas.Dispose();
                if (logTemp != null)
                    logTemp.Dispose();
            }
            logTemp = null;
            bdLiq = null;
            dtFormulas = null;
            base.Dispose(disposing);
        }
        #endregion

        #region inicializacion
        private void IniciarLiquidacionBase()
        {
            // no hace nada por el momento
        }

        /// <summary>
        /// Resets the per-vinculacion totals and balances, then picks the detail row in force. It
        /// reads how many liquidation headers already exist for this nomina and vinculacion,
        /// refuses to continue while another run seems to be in progress, and then either inserts a
        /// new header or updates the existing one with the new count.
        /// </summary>
        private void IniciarLiquidarVinculacion()
        {
            dTotalIngresos = 0;
            dTotalEgresos = 0;
            dLimND = 0;
            dLimND2 = 0;
            SaldoConcepto = new Hashtable(100);

            // Verificar que vinculacion det corresponda a mes de nomina
            for (int i = bdLiq.TablaVinculacionDet.Rows.Count - 1; i >= 0; i--)
            {
                drVincDetActual = bdLiq.TablaVinculacionDet[i];
                if (drVincDetActual.FechaIni <= dtFechaFinFrec)
                    break;
            }

            object oCodCargo = null, oGrado = null, oEscalaSal = null;
            DateTime dtFechaIniLiqExistente = new DateTime(1900, 1, 1);
            DateTime dtFechaFinLiqExistente = new DateTime(1900, 1, 1);
            
            // Returns the number of existing headers and fills the start and end times of the
            // existing liquidation through the ref arguments; both keep 1900-01-01 if the call
            // does not set them.
            decimal cont = bdLiq.ContadorLiquidacionBase(sCodNomina, dNumVinculacion, ref dtFechaIniLiqExistente, ref dtFechaFinLiqExistente);
            if (cont != 0)
            {
                TimeSpan diff = dtFechaFinLiqExistente - dtFechaIniLiqExistente;

                // Verificar la fecha de INI/FIN existente en la liq para esta vinc
                dtInicio = DateTime.Now;

                // Si la liq se realizo hace mas de 10 segundos que continue
                if (Math.Abs(diff.TotalSeconds) <= 10)
                    throw new ApplicationException("Existe otra liquidacion de vinculacion en proceso");
            }

            bdLiq.InformacionBancaria(ref oCodCargo,
                    ref oGrado, ref oEscalaSal);

            // The count is raised by one, so the value becomes 1 only when no header existed. That
            // case inserts a new header. Any other case updates the header and passes the raised
            // count, for example 2 existing gives 3.
            cont++;
            if (cont == 1)
            {
                // Insertar el detalle de Liq de la vinc
                bdLiq.InsertarLiquidacionBase(sCodNomina, dNumVinculacion,
                   drVincDetActual.VinculacionDet,
                   dtFechaIniFrec, dtFechaFinFrec,
                   "P", oCodCargo, oGrado, oEscalaSal,
                   DBNull.Value, DBNull.Value);
            }
            else
            {
                // Verificar si es pié de página o liquidacion de vinculacion
                if (!bdLiq.ExisteProcesoLiquidacionDet(sCodNomina, enumProcesoL.ProcesoLiquidacion) ||
                    iCodProceso.Equals(enumProcesoL.ProcesoLiquidacion))
                {
                    // Actualizar el detalle de Liq de la vinc
                    bdLiq.ActualizarLiquidacionBase(sCodNomina, dNumVinculacion,
                         drVincDetActual.VinculacionDet,
                         dtFechaIniFrec, dtFechaFinFrec,
                         "P", oCodCargo, oGrado, oEscalaSal, cont);
                }
                else
                {
                    // Actualizar el detalle de Liq de la vinc
                    bdLiq.ActualizarLiquidacionBase(sCodNomina, dNumVinculacion,
                            drVincDetActual.VinculacionDet,
                            "P", oCodCargo, oGrado, oEscalaSal, cont);
                }
            }
 
        }

        /// <summary>
        /// Clears the per-fraction caches of functions, symbols and custom functions. Errores is
        /// cleared only when LimpiarErrores is true, so a caller can keep the errors from earlier
        /// fractions.
        /// </summary>
        private void IniciarLiquidarFraccion(bool LimpiarErrores)
        {
            CacheFunciones.Clear();
            Simbolos.Clear();
            Funciones.Clear();
            if (LimpiarErrores)
                Errores.Clear();
        }

        private void IniciarLiquidarFraccion()
        {
            IniciarLiquidarFraccion(true);
        }


        public void LimpiarSimbolos()
        {
            Simbolos.Clear();
        }

        /// <summary>
        /// Nulls the computed values and novelty values of every formula row so that a new
        /// evaluation starts from empty rows. For three process types it also normalizes the
        /// discount priorities.
        /// </summary>
        private void IniciarFormulas()
        {
            for (int i = 0; i < bdLiq.TablaFormulacion.Count; i++)
            {
                FormulaLiqDs.FormulacionRow dr = bdLiq.TablaFormulacion[i];
                dr.SetValorNull();
                dr.SetValorHistNull();
                dr.SetNovOcasionalNull();
                dr.SetNovPeriodicaNull();
                

                // activar  prioridad en la liquidacion Informativa Semestral, Retiro Temporal o Prima Navidad
                if (iCodProceso == enumProcesoL.LiquidacionInformativaSemestral
                     || iCodProceso == enumProcesoL.RetiroTemporal
                     || iCodProceso == enumProcesoL.PrimaNavidad)
                {
                    // In those processes income rows ("I") lose any priority. Discount rows ("D")
                    // keep the size of their priority but always become positive; for example, -3
                    // becomes 3 and 2 stays 2.
                    if (dr.TipoConcepto == "I" && dr.PrioridadDescuento != 0)
                        dr.PrioridadDescuento = 0;
                    if (dr.TipoConcepto == "D" && dr.PrioridadDescuento != 0)
                        dr.PrioridadDescuento = Math.Abs(dr.PrioridadDescuento);
                }
            }
        }
       
        #endregion

        /// <summary>
        /// Builds a 10-character key by XOR-ing, position by position, seven strings cut to exactly
        /// 10 characters. These are the constant, the field dNumVinculacion (not a parameter), the
        /// concept, the date, the procedencia, the nomina and the value. Each XOR result is reduced
        /// with % 93 and raised by 33, so every character lies between code 33 and 125.
        /// </summary>
        private string ClaveLiquidacion(string CodConcepto, DateTime Fecha, enumProcedenciaL CodProcedencia, string CodNomina, decimal Valor)
        {
            string ConstDec = "XXXXXXXXXX";
            string abc = "";

            // PadRight(10) before Substring(0, 10) makes the cut safe for short strings: "1234"
            // becomes "1234      ". Longer strings are cut to their first 10 characters.
            string decValor = dNumVinculacion.ToString().PadRight(10).Substring(0, 10);
            // The concept code is joined with its own padded copy, so for a code shorter than 10
            // characters the copy fills the remaining positions. For example, "AB" gives "ABAB
            // " at positions 0 to 9.
            string AbcCodConcepto = CodConcepto + CodConcepto.PadRight(10).Substring(0, 10);
            string AbcFecha = Fecha.ToString().PadRight(10).Substring(0, 10);
            string AbcProcedencia = CodProcedencia.ToString().PadRight(10).Substring(0, 10);
            string AbcCodNomina = CodNomina.PadRight(10).Substring(0, 10);
            // The value is right-aligned with PadLeft, for example 12.5 becomes "      12.5". A
            // value whose text is longer than 10 characters keeps only its leading 10 characters.
            string AbcValor = Valor.ToString().PadLeft(10).Substring(0, 10);

            for (int i = 0; i <= 9; i++)
                abc = abc + Convert.ToChar((ConstDec[i] ^ decValor[i] ^
                            AbcCodConcepto[i] ^ AbcFecha[i] ^ AbcProcedencia[i] ^
                            AbcCodNomina[i] ^ AbcValor[i]) % 93 + 33);
            return abc;
        }

        /// <summary>
        /// Single-entry cache. The database is queried only when the method code differs from the
        /// last one cached, and the new code and day count then replace the cached pair.
        /// </summary>
        decimal VacacionesMetodoDiasPeriodo(decimal CodVacacionesMetodo)
        {
            if (dCodVacacionesMetodoActual == CodVacacionesMetodo)
                return dDiasPeriodoActual;

            dDiasPeriodoActual = bdLiq.VacacionesMetodoDiasPeriodo(CodVacacionesMetodo);
            dCodVacacionesMetodoActual = CodVacacionesMetodo;
            return dDiasPeriodoActual;
        }


        /// <summary>
        /// Always queries the minimum period days. The following call refreshes the period-length
        /// cache for the same method as a side effect, and its return value is discarded.
        /// </summary>
        decimal VacacionesMetodoDiasMinPeriodo(decimal CodVacacionesMetodo)
        {
            dDiasMinPeriodoActual = bdLiq.VacacionesMetodoDiasMinPeriodo(CodVacacionesMetodo);
            VacacionesMetodoDiasPeriodo(CodVacacionesMetodo);

            return dDiasMinPeriodoActual;
        }

        /// <summary>
        /// Adds DiasPeriodo days to FechaIni with Fecha.SumaDias30, then keeps pushing the end date
        /// forward by the amount of concept CS_DNLAB found in each window. Each new window starts
        /// the day after the previous end. For example, a first window holding 3 gives a next
        /// window of 3 days; if that window holds 0, its end is returned.
        /// </summary>
        public DateTime CalcularFechaFin(DateTime FechaIni, decimal DiasPeriodo)
        {
            DateTime FechaIniReal;
            DateTime FechaFinReal;

            FechaIniReal = FechaIni;
            FechaFinReal = Fecha.SumaDias30(FechaIni, (int)DiasPeriodo);
            // The first window is measured with ValorFechasIni, while each extension is measured
            // with SumaConceptoDesde over the new window only, so amounts are not counted twice.
            decimal CantidadDNLab = bdLiq.ValorFechasIni(CS_DNLAB, FechaIniReal, FechaFinReal);
            while (CantidadDNLab > 0)
            {
                FechaIniReal = FechaFinReal.AddDays(1);
                // The amount is cast to int, so fractional amounts are truncated; for example, 2.5
                // extends the window by 2 days.
                FechaFinReal = Fecha.SumaDias30(FechaIniReal, (int)CantidadDNLab);
                CantidadDNLab = bdLiq.SumaConceptoDesde(CS_DNLAB, FechaIniReal, FechaFinReal);
            }
            return FechaFinReal;
        }

        /// <summary>
        /// Rebuilds vacation-right periods from the last stored one up to dtFechaFinLiq, inserting
        /// them without a nomina code. A pending last period has its end date cleared and
        /// recalculated. The entitlement of each new period is looked up from the accumulated days
        /// divided by 360.
        /// </summary>
        private void VerificarVacacionesDerecho(decimal ValorDNLab)
        {
            decimal dPeriodo;
            decimal dDiasPeriodo;
            decimal dAcumuladoDias = 0;

            object oDiasDerecho = null;
            object oTipoDerecho = null;

            DateTime dtFechaIni;
            DateTime dtFechaFin;

            // Cargar metodo de vacaciones
            decimal dCodVacacionesMetodo;
            decimal iDiasPeriodo;
            dCodVacacionesMetodo = drVinculacion.CodVacacionesMetodo;
            // A vinculacion without a vacation method, or a method with no positive period length,
            // produces no rights.
            if (dCodVacacionesMetodo == 0)
                return;

            iDiasPeriodo = VacacionesMetodoDiasPeriodo(dCodVacacionesMetodo);
            if (iDiasPeriodo <= 0)
                return;

            dPeriodo = bdLiq.VacacionesUltimoPerido(dNumVinculacion);

            if (dPeriodo != 0)
            {
                // Actualizar fecha fin en caso de no haberla calculado antes

                bdLiq.CargarVacacionesDerecho(dNumVinculacion, dPeriodo);

                // Row 0 is read without checking the row count, so the load must return the stored
                // period.
                LiquidacionDs.VacacionesDerechoRow drVacaDerecho = (LiquidacionDs.VacacionesDerechoRow)bdLiq.TablaVacacionesDerecho.Rows[0];
                // A period still in state "P" has its end date cleared in the database and in the
                // row, so the checks below recalculate it from FechaIni.
                if (drVacaDerecho.Estado == "P")
                {
                    bdLiq.ActualizarVacacionesDerecho(dNumVinculacion, dPeriodo,
                           DBNull.Value, DBNull.Value);
                    drVacaDerecho.SetFechaFinNull();
                }
                if (drVacaDerecho.IsFechaFinNull())
                    if (Fecha.SumaDias30(drVacaDerecho.FechaIni, (int)iDiasPeriodo) <= dtFechaFinLiq)
                    {
                        DateTime dUltimaFecha = CalcularFechaFin(drVacaDerecho.FechaIni, iDiasPeriodo);
                        if (dUltimaFecha <= dtFechaFinLiq)
                        {
                            drVacaDerecho.FechaFin = dUltimaFecha;
                            bdLiq.ActualizarVacacionesDerecho(dNumVinculacion, dPeriodo,
                               dUltimaFecha, DBNull.Value);
                        }
                    }

                // Si no tiene fecha de fin, terminar
                if (drVacaDerecho.IsFechaFinNull())
                    return;

                dtFechaIni = drVacaDerecho.FechaFin.AddDays(1);
                dAcumuladoDias = drVacaDerecho.AcumuladoDiasL;
            }
            else
            {
                // En caso de no tener vacaciones, empezar desde el principio
                dtFechaIni = drVinculacion.FechaIngresoEmpresa;
            }

            bool bIterar = false;
            // Ingresar nuevos derechos
            while (!bIterar)
            {
                //Verificar para variables de periodos
                if (Fecha.SumaDias30(dtFechaIni, (int)iDiasPeriodo) > dtFechaFinLiq)
                    return;

                dtFechaFin = CalcularFechaFin(dtFechaIni, iDiasPeriodo);

                if (dtFechaFin <= dtFechaFinLiq)
                {
                    dPeriodo++;
                    dAcumuladoDias += iDiasPeriodo;
                    // Accumulated days divided by 360 select the entitlement row; for example,
                    // periods of 360 days give 1 after the first period and 2 after the second.
                    dDiasPeriodo = dAcumuladoDias / 360;

                    bdLiq.VacacionesDiasDerecho(dCodVacacionesMetodo, dDiasPeriodo,
                             ref oDiasDerecho, ref oTipoDerecho);

                    // A missing entitlement for the method and that quotient aborts the run with
                    // an exception instead of inserting a period with no days.
                    if (oDiasDerecho == DBNull.Value)
                        throw new ApplicationException("No se encuentran dias derecho para metodo vacaciones = " + dCodVacacionesMetodo +
                            " y Periodo=" + dDiasPeriodo);

                    bdLiq.InsertarVacacionesDerecho(dNumVinculacion, dPeriodo,
                            dCodVacacionesMetodo,
                            (decimal)oDiasDerecho,
                                        (string)oTipoDerecho,
                                            dtFechaIni, dtFechaFin,
                                            "P",
                                            dAcumuladoDias, DBNull.Value);

                    dtFechaIni = dtFechaFin.AddDays(1);
                }
                else
                {
                    bIterar = true;
                }
            }
        }

        /// <summary>
        /// Deletes this nomina's pending ("P") vacation rights and rebuilds them from the last
        /// remaining period, with the nomina code stored on each row. In mode "S" only whole
        /// periods up to the liquidation end are inserted. Any other mode also inserts whole
        /// periods first, then switches to fractions of a period (the period divided by a
        /// configured divisor) to cover the part of the liquidation after the last whole period.
        /// </summary>
        private void VerificarVacacionesDerecho()
        {
            //Acumuladores
            // Variables de ciclo
            
            # region DECLARACION VARIABLES
            bool bFraccionar = false;
            bool bAnticipo = false;

            // Local copy of the field, so every comparison below uses the liquidation end as it
            // was when the method started.
            DateTime dtFechaFinLiq = this.dtFechaFinLiq;
            decimal dPeriodo = 0, iDiasPeriodo, dAcumuladoDias = 0;

            object oDiasDerecho = null;
            object oTipoDerecho = null;
            decimal dCodVacacionesMetodo;
            decimal dCodCalendario;

            DateTime dtFechaIni = DateTime.MinValue;
            DateTime dtFechaFin;
            LiquidacionDs.VacacionesDerechoRow drVacaDerecho = null;

            dCodVacacionesMetodo = drVinculacion.CodVacacionesMetodo;
            dCodCalendario = drVinculacion.CodCalendario;
            if (dCodVacacionesMetodo == 0)
                return;

            // In mode "N" nothing is recalculated when the liquidation ends after the nomina date.
            if (sMetodoVacAnualOMensual.Equals("N") && dtFechaFinLiq > dtFechaNomina)
                return;

            iDiasPeriodo = VacacionesMetodoDiasPeriodo(dCodVacacionesMetodo);

            decimal dDiasPeriodoFrec = iDiasPeriodo;

            if (iDiasPeriodo <= 0)
                return;

            #endregion
            // Encuentra el ultimo periodo calculado
            if (sMetodoVacAnualOMensual.Equals("N"))
            {
                dPeriodo = bdLiq.VacacionesUltimoPerido(dNumVinculacion);

                if (dPeriodo > 0)
                {
                    bdLiq.CargarVacacionesDerecho(dNumVinculacion, dPeriodo);
                    if (bdLiq.TablaVacacionesDerecho.Rows.Count > 0)
                    {
                        drVacaDerecho = (LiquidacionDs.VacacionesDerechoRow)bdLiq.TablaVacacionesDerecho.Rows[0];
                        // In mode "N", a last period numbered 998 or higher stops the method
                        // before any rights are deleted.
                        if (drVacaDerecho.Periodo >= 998) { return; }
                    }

                    // The row and the period number are cleared so that both are read again after
                    // the deletion below, and rows about to be removed are not used as the base.
                    drVacaDerecho = null;
                    dPeriodo = 0;

                }
            }
            if (sMetodoVacAnualOMensual.Equals("N"))
            {
                // In mode "N", a confirmed retirement whose date falls within this liquidation
                // leaves the existing rights untouched.
                if (!drVinculacion.IsRetiroFechaNull() && !drVinculacion.IsRetiroConfirmadoNull() && drVinculacion.RetiroConfirmado.Equals("S") && drVinculacion.RetiroFecha >= dtFechaIniLiq && drVinculacion.RetiroFecha <= dtFechaFinLiq)
                {
                    return;
                }
            }
            // borrar de derechos
            bdLiq.EliminarVacacionesDerecho(dNumVinculacion, "P", sCodNomina);

            // dPeriodo is always 0 or less at this point, so the last period is read again after
            // the pending rows were deleted.
            if (dPeriodo <= 0)
                dPeriodo = bdLiq.VacacionesUltimoPerido(dNumVinculacion);

            if (dPeriodo != 0)
            {
                // Actualizar los dias en pendiente de vacaciones derecho

                bdLiq.CargarVacacionesDerecho(dNumVinculacion, dPeriodo);

                // Row 0 is read without checking the row count; the period returned above must
                // still exist after the deletion.
                drVacaDerecho = (LiquidacionDs.VacacionesDerechoRow)bdLiq.TablaVacacionesDerecho.Rows[0];

                // Recalcular la fecha FIN
                if (drVacaDerecho.IsFechaFinNull())
                {
                    DateTime dUltimaFecha = CalcularFechaFin(drVacaDerecho.FechaIni, iDiasPeriodo);
                    if (dUltimaFecha <= dtFechaFinLiq)
                    {
                        drVacaDerecho.FechaFin = dUltimaFecha;
                        bdLiq.ActualizarVacacionesDerecho(dNumVinculacion, dPeriodo,
                           dUltimaFecha, sCodNomina);
                    }
                }

                // Si no tiene fecha de fin, terminar
                if (!bAnticipo)
                {
                    if (drVacaDerecho.IsFechaFinNull())
                        return;
                    else
                    {
                        DateTime dfechaFinPeriodoAnterior = drVacaDerecho.FechaFin;
                        dtFechaIni = dfechaFinPeriodoAnterior.AddDays(1);
                    }
                }
                // The accumulated days continue from the stored period, so new periods extend its
                // running total.
                dAcumuladoDias = drVacaDerecho.AcumuladoDiasL;
            }
            else
            {
                // En caso de no tener vacaciones, empezar desde el principio
                dtFechaIni = drVinculacion.FechaIngresoEmpresa;
                dAcumuladoDias = 0;
            }

            bool bIterar = false;
            // Ingresar nuevos derechos
            if (sMetodoVacAnualOMensual.Equals("S"))
            {
                while (!bIterar)
                {
                    dtFechaFin = CalcularFechaFin(dtFechaIni, iDiasPeriodo);

                    if (dtFechaFin <= dtFechaFinLiq)
                    {
                        dPeriodo++;
                        dAcumuladoDias += iDiasPeriodo;

                        // In mode "S" the entitlement is looked up by period number, not by
                        // accumulated days.
                        bdLiq.VacacionesDiasDerecho(dCodVacacionesMetodo, dPeriodo,
                                 ref oDiasDerecho, ref oTipoDerecho);

                        if (oDiasDerecho == DBNull.Value)
                            throw new ApplicationException(" No se encuentran dias derecho para metodo vacaciones = " + dCodVacacionesMetodo +
                                " y Periodo = " + dPeriodo);

                        bdLiq.InsertarVacacionesDerecho(dNumVinculacion, dPeriodo,
                                dCodVacacionesMetodo,
                                (decimal)oDiasDerecho,
                                            (string)oTipoDerecho,
                                                dtFechaIni, dtFechaFin,
                                                "P",
                                                dAcumuladoDias, sCodNomina);


                        dtFechaIni = dtFechaFin.AddDays(1);
                    }
                    else
                    {
                        bIterar = true;
                    }
                }
            }
            else
            {
                // Divisor de días en periodos
                decimal dDivisionDiasPeriodo = bdLiq.VacacionesMetodoTiempoDivisionDiasPeriodo(dCodVacacionesMetodo);
                decimal dDiasPeriodoInicial = 0;

                if (dDivisionDiasPeriodo <= 0) { dDivisionDiasPeriodo = 12; }

                bool bFraccionarVacacionesGenerado = false;

                while (!bIterar)
                {
                    dtFechaFin = CalcularFechaFin(dtFechaIni, iDiasPeriodo);

                    //marca-1  Marcar corte de fecha
                    if (bFraccionar)
                        if (dtFechaFin > dtFechaFinLiq)
                    {
                        decimal dFraccionarResta = Fecha.DiferenciaDias(dtFechaIni, dtFechaFinLiq);

                        // No remaining days means the liquidation end is already covered. This
                        // return is how the loop ends once it works in fractions, because a
                        // shortened fraction always fits.
                        if (dFraccionarResta <= 0 || Fecha.DiferenciaDias(dtFechaIni, dtFechaFinLiq) <= 0)
                            return;

                        while (dtFechaFin > dtFechaFinLiq)
                        {
                            dtFechaFin = CalcularFechaFin(dtFechaIni, dFraccionarResta);
                            dFraccionarResta--;
                        }
                        iDiasPeriodo = Fecha.DiferenciaDias(dtFechaIni, dtFechaFin);
                    }

                    if (dtFechaFin <= dtFechaFinLiq)
                    {
                        // Como es pago anticipado se debe insertar un registro por cada uno completo
                        if ((!bFraccionar || bFraccionarVacacionesGenerado) && !bAnticipo)
                            dPeriodo++;
                        dAcumuladoDias += iDiasPeriodo;

                        bdLiq.VacacionesDiasDerecho(dCodVacacionesMetodo, dPeriodo,
                                 ref oDiasDerecho, ref oTipoDerecho);

                        if (oDiasDerecho == DBNull.Value)
                            throw new ApplicationException(" No se encuentran dias derecho para metodo vacaciones = " + dCodVacacionesMetodo +
                                " y Periodo = " + dPeriodo);

                        if (bFraccionar)
                        {
                            decimal DiasPorPerido = (decimal)oDiasDerecho;

                            // Es fraccionado 
                            if (bAnticipo)
                                oDiasDerecho = (DiasPorPerido * iDiasPeriodo / dDiasPeriodoFrec);
                            else
                                oDiasDerecho = (DiasPorPerido / dDivisionDiasPeriodo);

                            // A fraction cut short is scaled by its share of a normal fraction;
                            // for example, 20 of 30 days gives 1.25 × 20 / 30 ≈ 0.833.
                            if (iDiasPeriodo < dDiasPeriodoInicial)
                                oDiasDerecho = (decimal)oDiasDerecho * iDiasPeriodo / dDiasPeriodoInicial;

                            // When the last stored pending period has an end date but fewer days
                            // than a full period, fractions fill it first. If adding the fraction
                            // would pass the full amount, that period is set to exactly the full
                            // days and only the excess is carried into the new period.
                            if (!bAnticipo)
                                if (drVacaDerecho != null && !drVacaDerecho.IsFechaFinNull())
                                    if (drVacaDerecho.Dias < DiasPorPerido && drVacaDerecho.Estado.Equals("P"))
                                    {
                                        if (drVacaDerecho.Dias + (decimal)oDiasDerecho > DiasPorPerido)
                                        {
                                            oDiasDerecho = (drVacaDerecho.Dias + (decimal)oDiasDerecho - DiasPorPerido);
                                            drVacaDerecho.Dias = DiasPorPerido;
                                            bdLiq.ActualizarVacacionesDerechoDias(dNumVinculacion, dPeriodo - 1, drVacaDerecho.Dias,
                                                                    drVacaDerecho.FechaIni.AddYears(1).AddDays(-1), sCodNomina, dAcumuladoDias, true);
                                            bFraccionarVacacionesGenerado = true;
                                            dtFechaIni = drVacaDerecho.FechaIni.AddYears(1);
                                        }
                                        else if (bFraccionarVacacionesGenerado)
                                        {
                                            dPeriodo--;
                                            bFraccionarVacacionesGenerado = false;
                                        }
                                    }
                        }

                        // A new row is inserted for a whole period or for a fraction that opens a
                        // new period. Otherwise the days are added to the current period, with
                        // bInsert true only when the stored row belongs to this same nomina,
                        // compared without case.
                        if (!bFraccionar || bFraccionarVacacionesGenerado)
                        {
                            bdLiq.InsertarVacacionesDerecho(dNumVinculacion, dPeriodo,
                                   dCodVacacionesMetodo,
                                   (decimal)oDiasDerecho,
                                               (string)oTipoDerecho,
                                                   dtFechaIni, dtFechaFin,
                                                   "P",
                                                   dAcumuladoDias, sCodNomina);

                            bFraccionarVacacionesGenerado = false;
                        }
                        else
                        {
                            bool bInsert = false;
                            if (drVacaDerecho != null && !drVacaDerecho.IsCodNominaNull() && drVacaDerecho.CodNomina.Equals(sCodNomina, StringComparison.OrdinalIgnoreCase))
                                bInsert = true;
                            bdLiq.ActualizarVacacionesDerechoDias(dNumVinculacion, dPeriodo, (decimal)oDiasDerecho,
                                                    dtFechaFin, sCodNomina, dAcumuladoDias, bInsert);
                        }

                        dtFechaIni = dtFechaFin.AddDays(1);
                    }
                    else
                    {
                        // The first whole period that does not fit switches the loop to fractions.
                        // The period length is divided by the divisor and kept as the normal
                        // fraction size; any later case would end the loop.
                        if (!bFraccionar)
                        {
                            iDiasPeriodo /= dDivisionDiasPeriodo;
                            dDiasPeriodoInicial = iDiasPeriodo;
                            bFraccionarVacacionesGenerado = true;
                            bFraccionar = true;
                        }
                        else
                            bIterar = true;
                    }
                }
            }
        }

        /// <summary>
        /// When the period end and the liquidation end are the same February date, both ref totals
        /// are raised. The 28th adds 2 and the 29th adds 1, which brings either day to 30.
        /// </summary>
        private void ValidarVacacionesFebrero(DateTime FechaFinPeriodo, DateTime FechaFinLiqVac, ref decimal AcumuladoDias, ref decimal DiasPeriodo)
        {
            if (FechaFinPeriodo.Equals(FechaFinLiqVac) && (FechaFinPeriodo.Month.Equals(2) && FechaFinLiqVac.Month.Equals(2)))
            {
                if (FechaFinPeriodo.Day.Equals(28) && FechaFinLiqVac.Day.Equals(28))
                {
                    AcumuladoDias += 2;
                    DiasPeriodo += 2;
                }
                if (FechaFinPeriodo.Day.Equals(29) && FechaFinLiqVac.Day.Equals(29))
                {
                    AcumuladoDias++;
                    DiasPeriodo++;
                }
            }
        }

        /// <summary>
        /// Evaluates every formula row in table order. For each row it sets the current concept and
        /// novelty function, parses the row's rounding setting, stores the result of DoEvaluate in
        /// Valor, and stamps the row with dtFechaConcepto.
        /// </summary>
        private void EvaluarFormulas()
        {
            decimal dValor;
            for (int i = 0; i < bdLiq.TablaFormulacion.Count; i++)
            {
                long swTiempo = System.DateTime.Now.Ticks;
                FormulaLiqDs.FormulacionRow drFormula = bdLiq.TablaFormulacion[i];
                // sCodConcepto and sFuncionNovedad are fields, so they hold the values of the row
                // being evaluated while DoEvaluate runs; a null FuncionNovedad is treated as "N".
                sCodConcepto = drFormula.CodConcepto;
                log("Formulacion Inicio: " + sCodConcepto, 0, 0);
                if (drFormula.IsFuncionNovedadNull())
                    sFuncionNovedad = "N";
                else
                    sFuncionNovedad = drFormula.FuncionNovedad;

                if (bEstadoPorFormula)
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", string.Format("Procesando Vinc={0} Concepto={1}", dNumVinculacion, sCodConcepto), -1, false);
                // A null Redondeo counts as "0". Text that decimal.Parse cannot read throws and
                // stops the evaluation of all remaining rows.
                dAplicaRedondeo = decimal.Parse(drFormula.Redondeo ?? "0");
                dValor = DoEvaluate(drFormula.Formula, drFormula.CodConcepto);
                drFormula.Valor = dValor;

                // Actualizar la fecha para documentar la lq informativa
                drFormula.Fecha = dtFechaConcepto;
                if (lPrioridadDescuento2 > 0)
                    drFormula.PrioridadDescuento2 = lPrioridadDescuento2;
                log("Formulacion Fin: " + sCodConcepto, 0, 0);
            }
        }

        /// <summary>
        /// Reads Valor from every formula row. IniciarFormulas nulls those values, so this must run
        /// after EvaluarFormulas has filled them. Only non-zero values create a costing record
        /// under sCodCosteoProceso.
        /// </summary>
        private void GuardarCosteoLiquidacion(decimal NumVinculacion,
            string CodCargo, string Grado)
        {

            for (int i = 0; i < bdLiq.TablaFormulacion.Count; i++)
            {
                FormulaLiqDs.FormulacionRow drFormula = bdLiq.TablaFormulacion[i];
                if (drFormula.Valor != 0)
                    bdLiq.InsertarCosteoLiquidacion(sCodCosteoProceso, NumVinculacion,
                        CodCargo, Grado, drFormula.CodConcepto, drFormula.Valor);
            }

        }

        /// <summary>
        /// Adds a zero balance only when the concept is absent, so calling it twice does not reset
        /// an existing balance.
        /// </summary>
        private void InicializarSaldo(string CodConcepto)
        {
            if (!SaldoConcepto.ContainsKey(CodConcepto))
            {
                SaldoConcepto.Add(CodConcepto, 0M);
            }
        }
        /// <summary>
        /// Values for a concept that was never initialized are dropped silently; InicializarSaldo
        /// must run first for the amount to count.
        /// </summary>
        private void AcumularValorSaldo(string CodConcepto, decimal Valor)
        {
            if (SaldoConcepto.ContainsKey(CodConcepto))
                SaldoConcepto[CodConcepto] = (decimal)SaldoConcepto[CodConcepto] + Valor;
        }

        /// <summary>
        /// Returns true only when blocking is on and the referenced person shows no absence. In
        /// that case an error message ("E") is stored and iErrorLiq is raised. Without blocking, a
        /// message with state "P" is stored and the method returns false.
        /// </summary>
        private bool ValidaAusentismo(decimal RefNumvinculacion, decimal NumVinculacion)
        {
            string sValidar = Palabra[0].Trim();
            string sBloquear = Palabra[1].Trim();

            // Validation is active only when Palabra[0] is exactly "S" (case-sensitive) and a
            // reference vinculacion exists, while Palabra[1] is compared ignoring case.
            if (string.Compare(sValidar, "S", false) != 0 || RefNumvinculacion == 0)
                return false;

            if (!bdLiq.ValidaRemplazo(NumVinculacion, RefNumvinculacion))
                return false;

            // El funcionario referenciado debe presentar ausencia en la vinculacion y en las novedades
            bool bAusente = bdLiq.ValidaAusenciaVinculacion(RefNumvinculacion,
                                drVinculacion.IsRetiroFechaNull() ? DBNull.Value : (object)drVinculacion.RetiroFecha)
                            && bdLiq.ValidaAusenciaNovVinculacion(RefNumvinculacion, dtFechaMinLiq, dtFechaMaxLiq,
                                drVinculacion.IsRetiroFechaNull() ? DBNull.Value : (object)drVinculacion.RetiroFecha);
            if (bAusente)
                return false;

            string sMensaje = "Alerta: El funcionario referenciado no presenta ausencia para la fecha.";
            if (string.Compare(sBloquear, "S", true) == 0)
            {
                bdLiq.InsertarMensaje(iCodProceso, bdLiq.MaxSecuenciaMensaje(iCodProceso, sCodNomina), "E", sMensaje, sCodNomina, "");
                iErrorLiq++;
                return true;
            }

            bdLiq.InsertarMensaje(iCodProceso, bdLiq.MaxSecuenciaMensaje(iCodProceso, sCodNomina), "P", sMensaje, sCodNomina, "");
            return false;
        }
    }
}
