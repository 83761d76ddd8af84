using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.CL.Modelo;
using EVROLIN.HG.BD;
using EvbeLio.CL.BD;
using EVROLIN.HG.Proceso;
using System.Data.Entity;
using EvbeLio.SS.BD;
using EVROLIN.HG.Comun;
using EvbeLio.EO.Proceso;
using EvbeLio.CL.BD.Contexto;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using static EvbeLio.CL.BD.LiquidacionDs;
using ClasesGeneralesBD = EvbeLio.PP.BD.ClasesGeneralesBD; // its VinculacionDetActual, ObtenerCodFrecuencia, Fecha*Frecuencia_TCL
using NovVinculacion_MPP = FendaNo.Modelo.PE.PEParticular.NovVinculacion_MPP; // as BDContextoVacaciones maps it

namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Proceso de VacacionesInterrumpidasPrc
    /// </summary>
    public class VacacionesInterrumpidasPrc : BasePrc
    {
        #region "Constructores"

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="MotorBD"></param>
        public VacacionesInterrumpidasPrc(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD) { }

        #endregion "Constructores"

        #region "Variables"

        /// <summary>
        /// Start and end of the taken-vacation span that the absence rescheduling in Insertar
        /// builds on. Insertar fills them from ObtenerVacacionesTomadasPeriodo, taking the first
        /// key and the last value. ActualizaNovVinculacion overwrites the end when the parent
        /// novelty has ORIGEN 4. The rescheduling loop then moves the end forward after each item,
        /// so consecutive items are laid out one after another. While the end is still the default
        /// DateTime (MinValue), the rescheduling loop skips every row.
        /// </summary>
        private DateTime FechaIniVacTomadas = new DateTime();
        private DateTime FechaFinVacTomadas = new DateTime();

        /// <summary>
        /// Next number for new NovVinculacion rows. Insertar reads it once, before its item loop,
        /// and ActualizaNovVinculacion post-increments it for every row it inserts. Several rows
        /// written in the same transaction therefore get consecutive numbers without the table
        /// being queried again.
        /// </summary>
        decimal SecuenciaNovVinculacion = 0;

        /// <summary>
        /// Next NovPeriodica sequence for each of the concepts VACINT, VACNS, VAINS and VAANS.
        /// Insertar loads all four before its item loop, and ActualizarNovPeriodica post-increments
        /// them. When a split involves any other concept, its sequence is queried on the spot
        /// instead.
        /// </summary>
        decimal SecuenciaNovPeriodicaVACINT = 0;
        decimal SecuenciaNovPeriodicaVACNS = 0;
        decimal SecuenciaNovPeriodicaVAINS = 0;
        decimal SecuenciaNovPeriodicaVAANS = 0;

        #endregion "Variables"

        #region "Métodos"

        #region Filtrar

        /// <summary>
        /// Método  Filtrar
        /// </summary>
        public List<VacacionesInterrumpidasE> Filtrar(VacacionesInterrumpidas_MCL Modelo)
        {
            List<VacacionesInterrumpidasE> item = null;

            // Delegates the search to VacacionesInterrumpidasBD.Filtro and returns whatever that
            // call produced; the BD object is disposed before the method returns.
            using (VacacionesInterrumpidasBD vcVacacionesInterrumpidasBD = new VacacionesInterrumpidasBD(Motor))
            {
                item = vcVacacionesInterrumpidasBD.Filtro(Modelo);
            }

            return item;
        }

        #endregion

        /// <summary>
        /// Saves one interruption for the vinculación in Modelo, covering the rows of lista that
        /// are marked EsSeleccionado and have both interruption dates set. Ausencias switches to
        /// absence mode: the motive becomes 2, the process lookups are bounded by
        /// FechaIniOcurrencia and FechaFinOcurrencia, a new absence NovVinculacion is written, and
        /// the interrupted days may be rescheduled after the absence. The two Real dates narrow the
        /// absence novelty. Modo "I" blocks interrupting a whole period. DiasHabilesAusencia caps
        /// the rescheduled business days when the vacation method is neither "C" nor "D".
        /// </summary>
        public void Insertar(VacacionesInterrumpidas_MCL Modelo, List<VacacionesTomadasE> lista, decimal CodAusenciaTipo, object CodActoAdministrativo, object FechaActoAdministrativo, object NumeroActoAdministrativo, DateTime FechaIniOcurrencia, DateTime FechaFinOcurrencia, bool Ausencias = false,
            decimal CodSituacionLaboral = 0, string Estado = "R", bool EsProrroga = false, DateTime FechaIniOcurrenciaReal = new DateTime(), DateTime FechaFinOcurrenciaReal = new DateTime(), string Modo = "",bool EsNovReliquidacion=false, decimal DiasHabilesAusencia = 0)
        {
            // Writes that pass bdContexto share the transaction opened on the next line. Calls
            // made only through Motor, such as the sequence lookups and EjecutarInsercion at the
            // end, are not given this context.
            using (BDContextoVacaciones bdContexto = new BDContextoVacaciones(Motor))
            {
                using (DbContextTransaction transaction = bdContexto.Database.BeginTransaction())
                {
                    try
                    {
                        decimal CodVinculacionNovedad;
                        DateTime dtFechaIni = new DateTime();
                        DateTime dtFechaFin = new DateTime();

                        // All model checks and per-row checks run before anything is written. In
                        // absence mode a failed check throws, and the catch below rolls back the
                        // transaction, which is still empty at that point.
                        ValidaModelo(Modelo, lista, Ausencias, CodSituacionLaboral);

                        AusenciaBD _Ausencia = new AusenciaBD(Motor);
                        decimal NumVinculacion = Modelo.NUMVINCULACION;
                        decimal ProcesoR = 0;
                        decimal dCodVacacionesMotivo;

                        // Absence mode always uses motive 2; otherwise the model's own motive is
                        // used. The chosen value is passed to every occurrence-history call and
                        // NovVinculacion call below.
                        dCodVacacionesMotivo = (Ausencias == true) ? 2 : (decimal)Modelo.CODVACACIONESMOTIVO;

                        #region Validación de interrupción de vacaciones ingresadas.
                        // In mode "I", a row whose interruption covers exactly its taken range
                        // with DIAS equal to 22 is rejected. The check runs over every row of
                        // lista, selected or not, and happens before any write.
                        if(Modo == "I")
                        {
                        foreach (VacacionesTomadasE item in lista)
                        {
                            if (item.FECHAINIINTERRUPCION == item.FECHAINI && item.FECHAFININTERRUPCION == item.FECHAFIN && item.DIAS == 22)
                            {
                                    Validacion.Agregar("No es posible realizar la interrupción de un periodo completo, Validar la opción de Aplazamiento", null, EVROLIN.HG.Comun.ExcepcionTipo.Negocio, null);
                                    Validacion.Validar();
                                }
                        }
                        }
                        #endregion

                        foreach (VacacionesTomadasE item in lista)
                        {
                            // When configuration 6020 is "S", each selected row with both
                            // interruption dates is checked against the occurrence history before
                            // anything is written. The matching Gestionar call near the end of the
                            // write loop records the history under the same setting.
                            if (Motor.LeerConfiguracion(6020, "N").Equals("S"))
                            {
                            using (OcurrenciaHistoriaPrc prcOcurrenciaHistoriaPrc = new OcurrenciaHistoriaPrc(Motor))
                            {
                                    if(item.EsSeleccionado==true && item.FECHAINIINTERRUPCION != DateTime.MinValue && item.FECHAFININTERRUPCION != DateTime.MinValue)
                                    prcOcurrenciaHistoriaPrc.ValidarOcurrenciaHistoria(NumVinculacion, item.FECHAINIINTERRUPCION, item.FECHAFININTERRUPCION, dCodVacacionesMotivo, Ausencias, item.PERIODO);
                            }
                            }
                        }

                        // Absence novelty code for the absence type and subtype; a missing subtype
                        // is passed as 0. ActualizaNovVinculacion falls back to the parent
                        // novelty's code when this value is not positive.
                        CodVinculacionNovedad = _Ausencia.CodVinculacionNovedadAusenciaSubTipo(CodAusenciaTipo, Modelo.CODAUSENCIASUBTIPO.GetValueOrDefault());

                        using (VacacionesTomadas2BD vcVacacionesTomadas2BD = new VacacionesTomadas2BD(Motor))
                        {
                            using (VacacionesAplazadasBD vcVacacionesAplazadasBD = new VacacionesAplazadasBD(Motor))
                            {
                                // Next interruption process number for this vinculación, read from
                                // VACACIONESINTERRUMPIDAS_TCL before the header is inserted. The
                                // detail rows copy this number.
                                Modelo.PROCESOINTERRUPCION = Motor.SecuenciaCodigo("VACACIONESINTERRUMPIDAS_TCL", "NumVinculacion", "PROCESOINTERRUPCION", Modelo.NUMVINCULACION);
                                // PROCESOREF is the highest taken-vacations process, and the R
                                // variant wins when it is larger. In absence mode both lookups are
                                // limited to the occurrence dates. Example: the taken maximum is 7
                                // and the R maximum is 9, so PROCESOREF becomes 9.
                                if (Ausencias == true)
                                {
                                    Modelo.PROCESOREF = vcVacacionesAplazadasBD.MaxProcesoTomadasFecha(Modelo.NUMVINCULACION,FechaIniOcurrencia,FechaFinOcurrencia);
                                    ProcesoR = vcVacacionesAplazadasBD.MaxProcesoTomadasRFecha(Modelo.NUMVINCULACION, FechaIniOcurrencia, FechaFinOcurrencia, true);
                                }
                                else
                                {
                                ProcesoR = vcVacacionesAplazadasBD.MaxProcesoTomadasR(Modelo.NUMVINCULACION, true);
                                Modelo.PROCESOREF = vcVacacionesAplazadasBD.MaxProcesoTomadas(Modelo.NUMVINCULACION);
                                }
                                if (ProcesoR > Modelo.PROCESOREF)
                                {
                                    Modelo.PROCESOREF = ProcesoR;
                                }
                            }

                            using (VacacionesInterrumpidasBD vcVacacionesInterrumpidasBD = new VacacionesInterrumpidasBD(Motor))
                            {
                                // The header is inserted first; the detail rows inserted in the
                                // loop share its NUMVINCULACION and PROCESOINTERRUPCION.
                                vcVacacionesInterrumpidasBD.Insertar(Modelo, bdContexto);

                                // Primera is true only for the first row of lista, selected or
                                // not, because it is cleared at the end of every iteration. It
                                // limits the FechaIniOcurrenciaReal adjustment below to that first
                                // row.
                                bool Primera = true;
                                // This sequence is loaded once here, before the loop.
                                // ActualizaNovVinculacion then advances it in memory, so rows
                                // inserted for several items in this transaction do not reuse a
                                // number.
                                SecuenciaNovVinculacion = vcVacacionesInterrumpidasBD.SecuenciaNovVinculacion(NumVinculacion);
                                // Each concept's NovPeriodica sequence is read separately,
                                // filtered on CodConcepto, and then advanced in memory by
                                // ActualizarNovPeriodica.
                                SecuenciaNovPeriodicaVACNS = Motor.SecuenciaCodigo("NovPeriodica_TCL", "NumVinculacion", "SecuenciaNovPeriodica", NumVinculacion, ("CodConcepto=" + Motor.Sql.Cadena("VACNS")));
                                SecuenciaNovPeriodicaVAINS = Motor.SecuenciaCodigo("NovPeriodica_TCL", "NumVinculacion", "SecuenciaNovPeriodica", NumVinculacion, ("CodConcepto=" + Motor.Sql.Cadena("VAINS")));
                                SecuenciaNovPeriodicaVAANS = Motor.SecuenciaCodigo("NovPeriodica_TCL", "NumVinculacion", "SecuenciaNovPeriodica", NumVinculacion, ("CodConcepto=" + Motor.Sql.Cadena("VAANS")));
                                SecuenciaNovPeriodicaVACINT = Motor.SecuenciaCodigo("NovPeriodica_TCL", "NumVinculacion", "SecuenciaNovPeriodica", NumVinculacion, ("CodConcepto=" + Motor.Sql.Cadena("VACINT")));

                                foreach (VacacionesTomadasE item in lista)
                                {
                                    // Only selected rows with both interruption dates set are
                                    // processed. Other rows skip every write but still clear
                                    // Primera.
                                    if (item.EsSeleccionado == true && item.FECHAINIINTERRUPCION != DateTime.MinValue && item.FECHAFININTERRUPCION != DateTime.MinValue)
                                {
                                        // Detail row holding the interruption range, period and
                                        // days of this item. PROCESOREF points to the
                                        // taken-vacation process the item came from.
                                        VacacionesInterrumpidasDet_MCL det = new VacacionesInterrumpidasDet_MCL();
                                        det.NUMVINCULACION = Modelo.NUMVINCULACION;
                                        det.PROCESOINTERRUPCION = Modelo.PROCESOINTERRUPCION;
                                        det.FECHAINI = item.FECHAINIINTERRUPCION;
                                        det.FECHAFIN = item.FECHAFININTERRUPCION;
                                        det.PERIODO = item.PERIODO;
                                        det.DIAS = item.DIAS;
                                        det.PROCESOREF = item.PROCESO;
                                        // Kept in locals for the absence-mode clipping of the
                                        // NovVinculacion range just below.
                                        dtFechaIni = item.FECHAINIINTERRUPCION;
                                        dtFechaFin = item.FECHAFININTERRUPCION;

                                        vcVacacionesInterrumpidasBD.Insertar(det, bdContexto);

                                        // Outside absence mode the NovVinculacion is cut exactly
                                        // at the item's interruption dates.
                                        if (Ausencias == false)
                                        {
                                            ActualizaNovVinculacion(item.FECHAINIINTERRUPCION, item.FECHAFININTERRUPCION, NumVinculacion, CodVinculacionNovedad, Ausencias, CodSituacionLaboral, Estado, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, dCodVacacionesMotivo, bdContexto);
                                        }
                                        else
                                            ActualizaNovVinculacion(((Primera == true) && (FechaIniOcurrenciaReal > dtFechaIni) ? FechaIniOcurrenciaReal : dtFechaIni), ((FechaFinOcurrenciaReal > dtFechaFin) ? dtFechaFin : FechaFinOcurrenciaReal), NumVinculacion, CodVinculacionNovedad, Ausencias, CodSituacionLaboral, Estado, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, dCodVacacionesMotivo, bdContexto,FechaFinOcurrenciaReal);

                                        // NovPeriodica is cut by the item's full interruption
                                        // range, not by the narrowed real-occurrence range used
                                        // for NovVinculacion just above.
                                        ActualizarNovPeriodica(item.FECHAINIINTERRUPCION, item.FECHAFININTERRUPCION, NumVinculacion, Ausencias, item.PERIODO, bdContexto);

                                        // Marks the period's entitlement as "P". A missing
                                        // entitlement throws, and the whole call rolls back
                                        // through the catch below.
                                        CambiarEstadoVacacionesDerecho(NumVinculacion, item.PERIODO, "P", bdContexto);

                                        // Records the occurrence history for the item when
                                        // configuration 6020 is "S". It runs only after the item's
                                        // novelty updates above have succeeded.
                                        if (Motor.LeerConfiguracion(6020, "N").Equals("S"))
                                        {
                                        using (OcurrenciaHistoriaPrc prcOcurrenciaHistoriaPrc = new OcurrenciaHistoriaPrc(Motor))
                                        {
                                                prcOcurrenciaHistoriaPrc.Gestionar(NumVinculacion, item.FECHAINIINTERRUPCION, item.FECHAFININTERRUPCION, dCodVacacionesMotivo, Ausencias, item.PERIODO);
                                        }
                                        }

                                }

                                    Primera = false;
                                }
                            }

                            #region Cambio de calendario y eliminacion de conceptos
                            // Removes month-end concepts for every selected row whose interruption
                            // and taken range both include the last day of the month in which the
                            // interruption starts.
                            using (VacacionesTomadas2Prc obj = new VacacionesTomadas2Prc(Motor))
                            {
                                DateTime IniMes;

                                foreach (VacacionesTomadasE item in lista)
                                {
                                    // IniMes holds the last day of the month in which the
                                    // interruption starts. Example: a start on day 10 of a 30-day
                                    // month gives day 30.
                                    IniMes = new DateTime(item.FECHAINIINTERRUPCION.Year, item.FECHAINIINTERRUPCION.Month, DateTime.DaysInMonth(item.FECHAINIINTERRUPCION.Year, item.FECHAINIINTERRUPCION.Month));
                                    // Both the interruption and the taken range must contain that
                                    // day. Example: a row interrupted from day 10 to day 20 of a
                                    // 30-day month is skipped. Unlike the write loop, this test
                                    // does not look at MinValue interruption dates.
                                    if (item.EsSeleccionado == true && item.FECHAINIINTERRUPCION <= IniMes && item.FECHAFININTERRUPCION >= IniMes &&
                                        (item.FECHAINI <= IniMes && item.FECHAFIN >= IniMes))
                                        obj.ElimarConceptosInterrupcion(NumVinculacion, IniMes);

                                }
                            }
                            #endregion

                            #region Jornada Conceptos Jurídicos Acumulados - Liquidación histórica

                            using (VacacionesColectivasBD vcVacacionesColectivasBD = new VacacionesColectivasBD(Motor))
                            {
                                // dTotalProceso is only computed in absence mode; otherwise it
                                // stays 0, and the rescheduling branch below is not taken either.
                                decimal dTotalProceso = 0;
                                decimal dTotalProcesoR = 0;

                                if (Ausencias == true)
                                {

                                    using (VacacionesAplazadasBD vcVacacionesAplazadasBD = new VacacionesAplazadasBD(Motor))
                                    {
                                        // Same max-of-two rule as PROCESOREF, but without the date
                                        // bounds, to find the latest taken-vacations process
                                        // overall.
                                        dTotalProcesoR = vcVacacionesAplazadasBD.MaxProcesoTomadasR(Modelo.NUMVINCULACION, true);
                                        dTotalProceso = vcVacacionesAplazadasBD.MaxProcesoTomadas(Modelo.NUMVINCULACION);
                                        if (dTotalProcesoR > dTotalProceso)
                                        {
                                            dTotalProceso = dTotalProcesoR;
                                        }

                                        // The span of that process runs from the first entry's key
                                        // to the last entry's value, in the dictionary's
                                        // enumeration order. An empty result leaves both fields as
                                        // they were, including any end set by
                                        // ActualizaNovVinculacion.
                                        Dictionary<DateTime, DateTime> PerTomadas = vcVacacionesAplazadasBD.ObtenerVacacionesTomadasPeriodo(Modelo.NUMVINCULACION, dTotalProceso);
                                        if (!(Convert.ToInt32(PerTomadas.Count) == 0))
                                        {
                                            bool EsPrimero = true;
                                            // Only the first pair sets the start. Every pair
                                            // overwrites the end, so the last pair's value
                                            // remains.
                                            foreach (KeyValuePair<DateTime, DateTime> dtPeriodo in PerTomadas)
                                            {
                                                if (EsPrimero == true)
                                                    FechaIniVacTomadas = dtPeriodo.Key;

                                                FechaFinVacTomadas = dtPeriodo.Value;
                                                EsPrimero = false;
                                            }

                                        }
                                    }

                                }

                                // Rescheduling runs only in absence mode, with configuration 6368
                                // set to "S", and when the process is not a collective-vacations
                                // one. Thanks to short-circuiting, esProcesoColectivas is only
                                // queried in that case, and every other case just commits.
                                if (Ausencias == true && Motor.LeerConfiguracion(6368, "N") == "S" && !vcVacacionesColectivasBD.esProcesoColectivas(NumVinculacion, dTotalProceso, FechaIniVacTomadas, FechaFinVacTomadas))
                                {

                                    DateTime FechainiAus = new DateTime();
                                    DateTime FechafinAus = new DateTime();
                                    DateTime FechaIniReinAusencia = new DateTime();
                                    DateTime FechaConfigJornada = new DateTime();
                                    int numRow;
                                    decimal valorNomina;
                                    string metodo;
                                    object metodoNominaSelect = null;
                                    object metodoNomina = null;
                                    decimal NuevosDias = 0;
                                    decimal DiferenciaDias = 0;
                                    decimal EntereDiasVacAus = 0;


                                    // Created outside a using statement so that the periods loaded
                                    // into it for every item are still there for EjecutarInsercion
                                    // after the loop. The finally block disposes it.
                                    VacacionesTomadas2Prc obj = new VacacionesTomadas2Prc(Motor);
                                    try
                                    {
                                        decimal dResult;

                                        using (LiquidacionBD objLiq = new LiquidacionBD(Motor))
                                        {
                                            foreach (VacacionesTomadasE item in lista)
                                            {
                                                if (item.EsSeleccionado == true && item.FECHAINIINTERRUPCION != DateTime.MinValue && item.FECHAFININTERRUPCION != DateTime.MinValue)
                                                {
                                                // Rows are only rescheduled once a taken-vacation
                                                // end is known. The end advances per item at the end
                                                // of this block.
                                                if (FechaFinVacTomadas != default(DateTime))
                                                {

                                                    // Calendar code used to find the next working day
                                                    // after the rescheduled end.
                                                    numRow = obj.ObtenerCodCalendario(NumVinculacion);

                                                    // The rescheduled days start on the day after the
                                                    // later of two dates: the absence end and the last
                                                    // taken-vacation end. Example: the absence ends on
                                                    // day 12 and the vacations on day 10, so
                                                    // rescheduling starts on day 13.
                                                    if (FechaFinOcurrencia > FechaFinVacTomadas)
                                                        FechainiAus = FechaFinOcurrencia.AddDays(1);
                                                    else
                                                        FechainiAus = FechaFinVacTomadas.AddDays(1);

                                                    FechafinAus = FechainiAus;
                                                    using (VinculacionBD objVginculacionBD = new VinculacionBD(Motor))
                                                    {
                                                        // The vinculación's vacation method decides how days
                                                        // are counted. VacacionesDiasDerecho returns it for
                                                        // the period through metodoNominaSelect, which is
                                                        // then cast to string.
                                                        valorNomina = objVginculacionBD.ObtenerVacacionesMetodo(NumVinculacion);
                                                        objLiq.VacacionesDiasDerecho(valorNomina, item.PERIODO, ref metodoNomina, ref metodoNominaSelect);
                                                        metodo = (string)metodoNominaSelect;
                                                    }
                                                    // The new span keeps the interrupted day count.
                                                    // Example: a start on day 13 with DIAS 5 ends on day
                                                    // 17.
                                                    FechafinAus = FechainiAus.AddDays((double)item.DIAS - 1);
                                                    DiferenciaDias = item.DIAS;

                                                    using (UtilHGBD utilHGBD = new UtilHGBD(Motor))
                                                    {
                                                        // Method "C" counts calendar days inclusively (5 in
                                                        // the example) and sets NuevosDias to that count
                                                        // minus the non-working days. Method "D" takes its
                                                        // count from Fecha.DiferenciaDias and applies the
                                                        // same subtraction.
                                                        if (metodo == "C")
                                                        {
                                                            DiferenciaDias = (int)Fecha.DateDiff("D", FechainiAus, FechafinAus) + 1;
                                                            NuevosDias = DiferenciaDias - utilHGBD.DiasNoHabiles(1, FechainiAus, FechafinAus);
                                                        }
                                                        else if (metodo == "D")
                                                        {
                                                            DiferenciaDias = Fecha.DiferenciaDias(FechainiAus, FechafinAus);
                                                            NuevosDias = DiferenciaDias - utilHGBD.DiasNoHabiles(1, FechainiAus, FechafinAus);
                                                        }
                                                        else
                                                        {
                                                            // Any other method counts business days, but caps
                                                            // their running total over all items at
                                                            // DiasHabilesAusencia. Example: with a cap of 8, a
                                                            // first item of 5 business days gives 5. A second
                                                            // item of 5 then gives only 3, bringing the total to
                                                            // 8, and any later item gets 0.
                                                            DiferenciaDias = (int)Fecha.DateDiff("D", FechainiAus, FechafinAus) + 1;
                                                            if (EntereDiasVacAus + utilHGBD.DiferenciaDiasHabiles(1, FechainiAus, FechafinAus)  > DiasHabilesAusencia)
                                                            {
                                                                NuevosDias = DiasHabilesAusencia - EntereDiasVacAus;
                                                                EntereDiasVacAus = EntereDiasVacAus + NuevosDias;
                                                            }
                                                            else
                                                            {
                                                                NuevosDias = utilHGBD.DiferenciaDiasHabiles(1, FechainiAus, FechafinAus);
                                                                EntereDiasVacAus = EntereDiasVacAus + NuevosDias;
                                                            }
                                                        }
                                                    }

                                                    // The reinstatement date is the next working day
                                                    // after the rescheduled end, taken from the
                                                    // vinculación's calendar.
                                                    if (Motor.LeerConfiguracion(1103, "N") == "S")
                                                        FechaIniReinAusencia = obj.FechaHabilSiguiente(numRow, FechafinAus);
                                                    else
                                                        FechaIniReinAusencia = obj.FechaHabilSiguiente(numRow, FechafinAus);

                                                    using (ClasesGeneralesBD objClasesGenerales = new ClasesGeneralesBD(Motor))
                                                    {
                                                        decimal VinculacionDetActual;
                                                        decimal codFrecuencia = 0; 

                                                        // Frequency of the current vinculación detail. With
                                                        // no current detail (0), codFrecuencia stays 0 and
                                                        // FechaConfigJornada keeps the value it already had.
                                                        VinculacionDetActual = objClasesGenerales.VinculacionDetActual(NumVinculacion);
                                                        if (VinculacionDetActual != 0)
                                                        {
                                                            codFrecuencia = objClasesGenerales.ObtenerCodFrecuencia(NumVinculacion, VinculacionDetActual);
                                                            // The frequency's end date, parsed from text, is
                                                            // passed to EjecutarInsercion as FechaConfigJornada.
                                                            FechaConfigJornada = DateTime.Parse(objClasesGenerales.FechaFinFrecuencia_TCL(codFrecuencia));
                                                        }

                                                        // If an earlier item already loaded this period into
                                                        // obj, the new span is merged with it. The merged
                                                        // span takes the earlier start and adds the earlier
                                                        // days and business days, and the old row is removed
                                                        // before reloading. Example: an earlier row of days
                                                        // 1–5 with 5 days and 4 business days, plus a new 5
                                                        // days with 3 business days, becomes one row from
                                                        // day 1 with 10 days and 7 business days.
                                                        if(obj.BuscarPeriodoVacaciones(item.PERIODO) != null)
                                                        {
                                                            DataRow dr = obj.BuscarPeriodoVacaciones(item.PERIODO);
                                                            FechainiAus = DateTime.Parse(dr["FechaIniDet"].ToString());
                                                            DiferenciaDias += decimal.Parse(dr["Dias"].ToString());
                                                            NuevosDias += decimal.Parse(dr["DiasHabiles"].ToString());
                                                             obj.BorrarPeriodoVacaciones(dr);
                                                        }


                                                        // Loads the period, merged or not, into obj with
                                                        // state "T".
                                                        obj.CargarVacaciones(item.PERIODO, FechainiAus, FechafinAus, DiferenciaDias, "T", NuevosDias);

                                                        using (VacacionesInterrumpidasBD vcVacacionesInterrumpidasBD = new VacacionesInterrumpidasBD(Motor))
                                                        {
                                                            VacacionesTomadas2_MCL PeriodoHistorico = new VacacionesTomadas2_MCL();
                                                            // Only historical taken periods (ESTADO "H") have
                                                            // their liquidation rewritten, and only when the
                                                            // real occurrence starts on or after the frequency's
                                                            // start date.
                                                            PeriodoHistorico = vcVacacionesInterrumpidasBD.Seleccionar(NumVinculacion, item.PROCESO, item.PERIODO, bdContexto);
                                                            if (PeriodoHistorico != null && PeriodoHistorico.ESTADO == "H" && FechaIniOcurrenciaReal >= DateTime.Parse(objClasesGenerales.FechaIniFrecuencia_TCL(codFrecuencia)))
                                                            {
                                                                ActualizarLiquidacionHistorica(PeriodoHistorico, NumVinculacion, FechainiAus, FechafinAus, item, bdContexto);
                                                            }
                                                        }
                                                        // The next item starts after this one. Example: when
                                                        // the absence ended earlier, a second 3-day item
                                                        // after one ending on day 17 runs days 18–20.
                                                        FechaFinVacTomadas = FechafinAus;
                                                }
                                            }
                                                }
                                            }
                                            // Committed once after all items. EjecutarInsercion
                                            // below runs after this commit, outside the
                                            // transaction.
                                            transaction.Commit();
                                            transaction.Dispose();
                                        }

                                        // Uses the last item's rescheduled start and end, the
                                        // reinstatement date and FechaConfigJornada, in mode "I",
                                        // with the act fields as DBNull and flag "N".
                                        dResult = obj.EjecutarInsercion(NumVinculacion, FechainiAus, FechafinAus, FechaIniReinAusencia, FechaConfigJornada, "I", DBNull.Value, DBNull.Value, DBNull.Value, "N", EsNovReliquidacion);

                                    }
                                    finally
                                    {
                                        obj?.Dispose();
                                    }
                                }
                                else
                                {
                                    // Nothing to reschedule, so the writes made so far are
                                    // committed.
                                    transaction.Commit();
                                    transaction.Dispose();
                                }
                            }

                            #endregion



                        }
                    }
                    catch (Exception ex)
                    {
                        // Rolls back only while a transaction is still current, since the commit
                        // paths have already committed and disposed it. The exception is then
                        // rethrown with its original stack.
                        if (bdContexto.Database.CurrentTransaction != null)
                        {
                        transaction.Rollback();
                        transaction.Dispose();
                        }
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Cuts the NovVinculacion row that overlaps the interruption so that it no longer covers
        /// it. In absence mode it also inserts a new row for the interruption itself. New rows take
        /// their numbers from SecuenciaNovVinculacion, so Insertar must have loaded that field
        /// first.
        /// </summary>
        public void ActualizaNovVinculacion(DateTime FechaIniInterrupcion, DateTime FechaFinInterrupcion, decimal NumVinculacion, decimal CodVinculacionNovedad, bool Ausencias, decimal CodSituacionLaboral, string Estado, object CodActoAdministrativo, object FechaActoAdministrativo, object NumeroActoAdministrativo, decimal dCodVacacionesMotivo, BDContextoVacaciones bdContexto, DateTime FechaFinOcurrenciaReal = new DateTime())
        {
            NovVinculacion_MPP Modelo = new NovVinculacion_MPP();
            NovVinculacion_MPP ModeloPadre = new NovVinculacion_MPP();
            using (VacacionesInterrumpidasBD vcVacacionesInterrumpidasBD = new VacacionesInterrumpidasBD(Motor))
            {
                // The parent row is looked up for the interruption range through the shared
                // context.
                ModeloPadre = vcVacacionesInterrumpidasBD.Seleccionar(FechaIniInterrupcion, FechaFinInterrupcion, NumVinculacion, bdContexto);
                if (ModeloPadre != null)
                {
                    // A parent with ORIGEN 4 resets the shared FechaFinVacTomadas from its
                    // DETORIGEN. The absence rescheduling in Insertar uses that value unless it
                    // replaces it later.
                    if (ModeloPadre.ORIGEN == 4)
                        FechaFinVacTomadas = vcVacacionesInterrumpidasBD.ObtenerFechaFinVacTomadas(NumVinculacion, ModeloPadre.DETORIGEN);

                    // Same start: the parent now begins after the interruption. Example: parent
                    // days 1–30 and interruption 1–10 give a parent of 11–30. When both ranges are
                    // identical, the parent keeps only its last day, because its start is set to
                    // the interruption end.
                    if (ModeloPadre.FECHAINI == FechaIniInterrupcion)
                    {
                        if (ModeloPadre.FECHAFIN == FechaFinInterrupcion)
                            ModeloPadre.FECHAINI = FechaFinInterrupcion;
                        else
                            ModeloPadre.FECHAINI = FechaFinInterrupcion.AddDays(1);

                        vcVacacionesInterrumpidasBD.ActualizarNovVinculacion(ModeloPadre, FechaIniInterrupcion, FechaFinInterrupcion, NumVinculacion, bdContexto);
                    }
                    else if (ModeloPadre.FECHAFIN == FechaFinInterrupcion)
                    {
                        // Same end: the parent stops the day before the interruption. Example:
                        // parent days 1–30 and interruption 21–30 give a parent of 1–20.
                        ModeloPadre.FECHAFIN = FechaIniInterrupcion.AddDays(-1);
                        vcVacacionesInterrumpidasBD.ActualizarNovVinculacion(ModeloPadre, FechaIniInterrupcion, FechaFinInterrupcion, NumVinculacion, bdContexto);
                    }
                    else if (ModeloPadre.FECHAFIN != FechaFinInterrupcion && ModeloPadre.FECHAINI != FechaIniInterrupcion)
                    {
                        // The interruption starts before the parent and ends inside it, so the
                        // parent starts on the day after. Example: parent days 5–30 and
                        // interruption 1–10 give a parent of 11–30.
                        if (FechaIniInterrupcion < ModeloPadre.FECHAINI && FechaFinInterrupcion < ModeloPadre.FECHAFIN)
                        {
                            ModeloPadre.FECHAINI = FechaFinInterrupcion.AddDays(1);
                            vcVacacionesInterrumpidasBD.ActualizarNovVinculacion(ModeloPadre, FechaIniInterrupcion, FechaFinInterrupcion, NumVinculacion, bdContexto);
                        }
                        else
                        {
                            // The interruption starts inside the parent and runs past its end, so
                            // the parent stops on the day before. Example: parent days 1–20 and
                            // interruption 15–25 give a parent of 1–14.
                            if (FechaIniInterrupcion > ModeloPadre.FECHAINI && FechaFinInterrupcion > ModeloPadre.FECHAFIN)
                            {
                                ModeloPadre.FECHAFIN = FechaIniInterrupcion.AddDays(-1);
                                vcVacacionesInterrumpidasBD.ActualizarNovVinculacion(ModeloPadre, FechaIniInterrupcion, FechaFinInterrupcion, NumVinculacion, bdContexto);
                            }
                            else
                            {

                                // In every remaining case the parent is split. A new row with
                                // ORIGEN 14, ESTADO "R" and the parent's code, situation and
                                // DETORIGEN runs from the day after the interruption to the old
                                // end, and the parent ends on the day before the interruption.
                                // Example: parent days 1–30 and interruption 10–15 give a parent
                                // of 1–9 and a new row of 16–30.
                                Modelo = new NovVinculacion_MPP();
                                Modelo.NUMVINCULACION = NumVinculacion;
                                // Post-increment: this row takes the current number and the field
                                // moves on for the next insert in the same transaction.
                                Modelo.SECUENCIANOVVINCULACION = SecuenciaNovVinculacion++;
                                Modelo.CODVINCULACIONNOVEDAD = ModeloPadre.CODVINCULACIONNOVEDAD;
                                Modelo.ESTADO = "R";
                                Modelo.ORIGEN = 14;
                                Modelo.FECHAINI = FechaFinInterrupcion.AddDays(1);
                                Modelo.FECHAFIN = ModeloPadre.FECHAFIN;
                                Modelo.CODSITUACIONLABORAL = ModeloPadre.CODSITUACIONLABORAL;

                                Modelo.DETORIGEN = ModeloPadre.DETORIGEN;
                                vcVacacionesInterrumpidasBD.Insertar(Modelo, bdContexto);

                                ModeloPadre.FECHAFIN = FechaIniInterrupcion.AddDays(-1);
                                vcVacacionesInterrumpidasBD.ActualizarNovVinculacion(ModeloPadre, FechaIniInterrupcion, FechaFinInterrupcion, NumVinculacion, bdContexto);
                            }
                        }
                    }

                    // In absence mode the interruption range gets a row of its own, in addition to
                    // the parent cut above.
                    if (Ausencias)
                    {
                        Modelo = new NovVinculacion_MPP();

                        Modelo.NUMVINCULACION = NumVinculacion;
                        Modelo.SECUENCIANOVVINCULACION = SecuenciaNovVinculacion++;

                        if (CodVinculacionNovedad > 0)
                        {
                            Modelo.CODVINCULACIONNOVEDAD = CodVinculacionNovedad;
                        }
                        else
                        {
                            Modelo.CODVINCULACIONNOVEDAD = ModeloPadre.CODVINCULACIONNOVEDAD;
                        }

                        Modelo.ESTADO = Estado;
                        // Inside this block Ausencias is true, so ORIGEN is always 2 here.
                        Modelo.ORIGEN = Ausencias == true ? 2 : 14;
                        Modelo.FECHAINI = FechaIniInterrupcion;
                        Modelo.FECHAFIN = FechaFinInterrupcion;
                        // A situation code of 0 or less falls back to the parent's code.
                        Modelo.CODSITUACIONLABORAL = CodSituacionLaboral > 0 ? CodSituacionLaboral : ModeloPadre.CODSITUACIONLABORAL;
                        // The act values arrive as objects. DBNull.Value means no value, which
                        // stores a null code and date and an empty number. Anything else is
                        // converted, so a code that is not numeric makes decimal.Parse throw.
                        if (CodActoAdministrativo == DBNull.Value)
                        {
                            Modelo.CODACTOADMINISTRATIVO = null;
                        }
                        else
                        {
                            Modelo.CODACTOADMINISTRATIVO = decimal.Parse(CodActoAdministrativo.ToString());
                        }
                        if (FechaActoAdministrativo == DBNull.Value)
                        {
                            Modelo.ACTOADMINISTRATIVOFECHA = null;
                        }
                        else
                        {
                            Modelo.ACTOADMINISTRATIVOFECHA = Convert.ToDateTime(FechaActoAdministrativo);
                        }
                        if (NumeroActoAdministrativo == DBNull.Value)
                        {
                            Modelo.ACTOADMINISTRATIVONUMERO = string.Empty;
                        }
                        else
                        {
                            Modelo.ACTOADMINISTRATIVONUMERO = NumeroActoAdministrativo.ToString();
                        }

                        if (Ausencias == true)
                        {
                            // DETORIGEN is the next Ausencia_TSS sequence for the employee behind
                            // the vinculación, read when this row is built.
                            decimal CodEmpleado = vcVacacionesInterrumpidasBD.Codempleado(NumVinculacion);
                            Modelo.DETORIGEN = Motor.SecuenciaCodigo("Ausencia_TSS", "CodEmpleado", "SecuenciaAusencia", CodEmpleado);
                        }

                        vcVacacionesInterrumpidasBD.Insertar(Modelo, bdContexto);

                    }

                }
                else
                {
                    // No overlapping parent: EliminarUltimo is called first. Absence mode then
                    // throws, and other modes report a business validation.
                    vcVacacionesInterrumpidasBD.EliminarUltimo();

                    if (Ausencias == true)
                        throw new ApplicationException("No hay novedad de vilculación que se cruce con las fechas de interrupción.");

                    Validacion.Agregar("No hay novedad de vilculación que se cruce con las fechas de interrupción.", null, EVROLIN.HG.Comun.ExcepcionTipo.Negocio, null);
                    Validacion.Validar();
                }
            }
        }

        /// <summary>
        /// Applies the same trimming as ActualizaNovVinculacion to the NovPeriodica row overlapping
        /// the interruption, and sets each changed row's VALOR to the calendar days of its range. A
        /// parent in state "H" also gets a VACINT row covering the interruption. New rows use the
        /// per-concept sequence fields that Insertar loaded.
        /// </summary>
        public void ActualizarNovPeriodica(DateTime FechaIniInterrupcion, DateTime FechaFinInterrupcion, decimal NumVinculacion, bool Ausencias, decimal PeriodoVacTomadas, BDContextoVacaciones bDContexto)
        {
            NovPeriodica_MCL Modelo = new NovPeriodica_MCL();
            NovPeriodica_MCL ModeloPadre = new NovPeriodica_MCL();
            using (VacacionesInterrumpidasBD vcVacacionesInterrumpidasBD = new VacacionesInterrumpidasBD(Motor))
            {
                ModeloPadre = vcVacacionesInterrumpidasBD.SeleccionarNovPeriodica(FechaIniInterrupcion, FechaFinInterrupcion, NumVinculacion, bDContexto);
                if (ModeloPadre != null)
                {
                    // This branch handles an interruption sharing the parent's start or end; the
                    // else branch handles one sharing neither.
                    if (ModeloPadre.FECHAFIN == FechaFinInterrupcion || ModeloPadre.FECHAINI == FechaIniInterrupcion)
                    {

                        // A historical parent ("H") gets a separate VACINT row in state "R" over
                        // the interruption range, valued at its calendar days. It is inserted
                        // before the parent is changed.
                        if (ModeloPadre.ESTADO == "H")
                        {
                            Modelo = new NovPeriodica_MCL();
                            Modelo.ORIGEN = 14;
                            Modelo.CODCONCEPTO = "VACINT";
                            Modelo.NUMVINCULACION = NumVinculacion;
                            Modelo.SECUENCIANOVPERIODICA = SecuenciaNovPeriodicaVACINT++;
                            Modelo.ESTADO = "R";
                            Modelo.DETORIGEN = ModeloPadre.DETORIGEN;
                            Modelo.FECHAINI = FechaIniInterrupcion;
                            Modelo.FECHAFIN = FechaFinInterrupcion;
                            // A null FECHAFIN would be counted up to the current time; here it was
                            // set on the line above.
                            Modelo.VALOR = vcVacacionesInterrumpidasBD.TotalDiasCalendario(Modelo.FECHAINI, Modelo.FECHAFIN ?? DateTime.Now);
                            Modelo.FECHARADICACION = DateTime.Now;

                            vcVacacionesInterrumpidasBD.Insertar(Modelo, bDContexto);
                        }

                        // Shared start: the parent moves past the interruption and is revalued.
                        // When both ends match, it shrinks to the interruption end with VALOR 0.
                        if (ModeloPadre.FECHAINI == FechaIniInterrupcion)
                        {
                            if (ModeloPadre.FECHAFIN == FechaFinInterrupcion)
                            {
                                ModeloPadre.FECHAINI = FechaFinInterrupcion;
                                ModeloPadre.VALOR = 0;
                            }
                            else
                            {
                                ModeloPadre.FECHAINI = FechaFinInterrupcion.AddDays(1);
                                ModeloPadre.VALOR = vcVacacionesInterrumpidasBD.TotalDiasCalendario(ModeloPadre.FECHAINI, ModeloPadre.FECHAFIN ?? DateTime.Now);
                            }

                            vcVacacionesInterrumpidasBD.ActualizarNovPeriodica(ModeloPadre, FechaIniInterrupcion, FechaFinInterrupcion, NumVinculacion, bDContexto);
                        }
                        else
                        {
                            // Shared end only: the parent stops on the day before the interruption
                            // and is revalued. Example: parent days 1–30 and interruption 21–30
                            // give a parent of 1–20.
                            ModeloPadre.FECHAFIN = FechaIniInterrupcion.AddDays(-1);
                            ModeloPadre.VALOR = vcVacacionesInterrumpidasBD.TotalDiasCalendario(ModeloPadre.FECHAINI, ModeloPadre.FECHAFIN ?? DateTime.Now);
                            vcVacacionesInterrumpidasBD.ActualizarNovPeriodica(ModeloPadre, FechaIniInterrupcion, FechaFinInterrupcion, NumVinculacion, bDContexto);
                        }

                    }
                    else
                    {
                        // Neither edge is shared. The tail, from the day after the interruption to
                        // the parent's end, becomes a new row with the same concept and state. The
                        // parent is cut to end on the day before the interruption, and both rows
                        // are revalued. Example: parent days 1–30 and interruption 10–15 give a
                        // parent of 1–9 and a new row of 16–30.
                        if (ModeloPadre.FECHAFIN != FechaFinInterrupcion && ModeloPadre.FECHAINI != FechaIniInterrupcion)
                        {
                        Modelo = new NovPeriodica_MCL();
                        Modelo.ORIGEN = 14;
                            Modelo.CODCONCEPTO = ModeloPadre.CODCONCEPTO;
                        Modelo.NUMVINCULACION = NumVinculacion;
                            // VACNS, VAINS and VAANS use their in-memory counters. Any other
                            // concept reads its next sequence from NovPeriodica_TCL each time,
                            // filtered on its CodConcepto.
                            Modelo.SECUENCIANOVPERIODICA = ModeloPadre.CODCONCEPTO == "VACNS" ? SecuenciaNovPeriodicaVACNS++ :
                                ModeloPadre.CODCONCEPTO == "VAINS" ? SecuenciaNovPeriodicaVAINS++ :
                                ModeloPadre.CODCONCEPTO == "VAANS" ? SecuenciaNovPeriodicaVAANS++ :
                                Motor.SecuenciaCodigo("NovPeriodica_TCL", "NumVinculacion", "SecuenciaNovPeriodica", ModeloPadre.NUMVINCULACION, ("CodConcepto=" + Motor.Sql.Cadena(Modelo.CODCONCEPTO)));
                            Modelo.ESTADO = ModeloPadre.ESTADO;
                            Modelo.DETORIGEN = ModeloPadre.DETORIGEN;
                            Modelo.FECHAINI = FechaFinInterrupcion.AddDays(1);
                            Modelo.FECHAFIN = ModeloPadre.FECHAFIN;
                            Modelo.VALOR = vcVacacionesInterrumpidasBD.TotalDiasCalendario(Modelo.FECHAINI, Modelo.FECHAFIN ?? DateTime.Now);
                            Modelo.FECHARADICACION = DateTime.Now;
                        vcVacacionesInterrumpidasBD.Insertar(Modelo, bDContexto);

                        // For a historical parent, the VACINT row is inserted after the tail row
                        // and before the parent update.
                        if (ModeloPadre.ESTADO == "H")
                            {
                                Modelo = new NovPeriodica_MCL();
                                Modelo.ORIGEN = 14;
                                Modelo.CODCONCEPTO = "VACINT";
                                Modelo.NUMVINCULACION = NumVinculacion;
                                Modelo.SECUENCIANOVPERIODICA = SecuenciaNovPeriodicaVACINT++;
                                Modelo.ESTADO = "R";
                                Modelo.DETORIGEN = ModeloPadre.DETORIGEN;
                                Modelo.FECHAINI = FechaIniInterrupcion;
                                Modelo.FECHAFIN = FechaFinInterrupcion;
                                Modelo.VALOR = vcVacacionesInterrumpidasBD.TotalDiasCalendario(Modelo.FECHAINI, Modelo.FECHAFIN ?? DateTime.Now);
                                Modelo.FECHARADICACION = DateTime.Now;

                                vcVacacionesInterrumpidasBD.Insertar(Modelo, bDContexto);
                            }

                            ModeloPadre.FECHAFIN = FechaIniInterrupcion.AddDays(-1);
                            ModeloPadre.VALOR = vcVacacionesInterrumpidasBD.TotalDiasCalendario(ModeloPadre.FECHAINI, ModeloPadre.FECHAFIN ?? DateTime.Now);
                            vcVacacionesInterrumpidasBD.ActualizarNovPeriodica(ModeloPadre, FechaIniInterrupcion, FechaFinInterrupcion, NumVinculacion, bDContexto);
                        }
                    }
                }
                else
                {
                    // No overlapping NovPeriodica: EliminarUltimo is called first. Absence mode
                    // then throws, and other modes report a business validation.
                    vcVacacionesInterrumpidasBD.EliminarUltimo();

                    if (Ausencias == true)
                        throw new ApplicationException("No se encontro una novedad periodica que se cruce con las fechas de interrupción.");

                    Validacion.Agregar("No se encontro una novedad periodica que se cruce con las fechas de interrupción.", null, EVROLIN.HG.Comun.ExcepcionTipo.Negocio, null);
                    Validacion.Validar();
                }
            }
        }

        public List<VacacionesMotivo_MCL> ListaMotivo(decimal CodAusenciaTipo, decimal CodAusenciaSubtipo)
    {
        List<VacacionesMotivo_MCL> lista = new List<VacacionesMotivo_MCL>();
        // Motives for the given absence type and subtype, returned as the BD layer builds them.
        using (VacacionesInterrumpidasBD vcVacacionesInterrumpidasBD = new VacacionesInterrumpidasBD(Motor))
        {
            lista = vcVacacionesInterrumpidasBD.ListaMotivo(CodAusenciaTipo, CodAusenciaSubtipo);
            return lista;
        }
    }

    public List<ActoAdministrativo_MTH> ListaActo()
    {
        // Acts for a selection list, with a "Seleccionar..." entry of code 0 appended at the end.
        // ValidaModelo stores a code of 0 as null.
        List<ActoAdministrativo_MTH> Lista = new List<ActoAdministrativo_MTH>();
        ActoAdministrativo_MTH seleccionar = new ActoAdministrativo_MTH();
        seleccionar.CODACTOADMINISTRATIVO = 0;
        seleccionar.ACTOADMINISTRATIVO = "Seleccionar...";

        using (VacacionesInterrumpidasBD vcVacacionesInterrumpidasBD = new VacacionesInterrumpidasBD(Motor))
        {
            Lista = vcVacacionesInterrumpidasBD.ListaActo();
            Lista.Add(seleccionar);
            return Lista;
        }
    }

/// <summary>
/// Builds the list of taken-vacation rows an interruption can apply to. When occurrence dates are
/// given, it may load by period instead of process and clips each row's interruption range to the
/// row. In absence mode it selects the overlapping rows and drops the rest. Outside absence mode,
/// unless Modo is "U", it drops rows fully covered by their interruption range. An aplazado period
/// stops the load.
/// </summary>
public List<VacacionesTomadasE> cargartomarvacaciones(DateTime FechaIniOcurrencia, DateTime FechaFinOcurrencia, decimal Numvinculacion, decimal Dias = 0, decimal Proceso = 0, bool Ausencias = false,decimal DetOrigen = 0, string Modo = "", bool EsProrroga = false)
    {
         // Range of the last selected row in absence mode, used to avoid selecting a row with the
         // same dates again.
         DateTime iniR = DateTime.MinValue;
        DateTime finR = DateTime.MinValue;
        decimal ProcesoR = 0;
        decimal PeriodoR = 0;

        bool EsFiltroFecha = false;
        ValidaNumVinculacion(Numvinculacion, Ausencias);
        List<VacacionesTomadasE> Lista = null;

        using (VacacionesTomadas2BD vcVacacionesTomadas2BD = new VacacionesTomadas2BD(Motor))
        {
            using (VacacionesAplazadasBD vcVacacionesAplazadasBD = new VacacionesAplazadasBD(Motor))
            {
                // Date filtering is used only when at least one occurrence date is set and
                // CantidadProcesosTomados returns true for those dates.
                if (FechaIniOcurrencia != DateTime.MinValue || FechaFinOcurrencia != DateTime.MinValue)
                {
                    EsFiltroFecha = vcVacacionesAplazadasBD.CantidadProcesosTomados(Numvinculacion,FechaIniOcurrencia, FechaFinOcurrencia);
                }

                // Without an explicit process or a date filter, the latest taken process is chosen
                // by the same max-of-two rule as Insertar. In absence mode both lookups are
                // bounded by the occurrence dates.
                if (Proceso == 0 && !EsFiltroFecha)
                {
                    if (Ausencias == true)
                    {
                        Proceso = vcVacacionesAplazadasBD.MaxProcesoTomadasFecha(Numvinculacion, FechaIniOcurrencia, FechaFinOcurrencia);
                        ProcesoR = vcVacacionesAplazadasBD.MaxProcesoTomadasRFecha(Numvinculacion, FechaIniOcurrencia, FechaFinOcurrencia, true);
                    }
                    else
                    {
                         Proceso = vcVacacionesAplazadasBD.MaxProcesoTomadas(Numvinculacion);
                         ProcesoR = vcVacacionesAplazadasBD.MaxProcesoTomadasR(Numvinculacion, true);
                    }
                    if (ProcesoR > Proceso)
                    {
                        Proceso = ProcesoR;
                    }
                }
                else if (EsFiltroFecha == true)
                {
                    // With date filtering, rows are loaded by the latest taken period within the
                    // dates instead of by process.
                    PeriodoR = vcVacacionesAplazadasBD.MaxPeriodoTomadasFecha(Numvinculacion,FechaIniOcurrencia,FechaFinOcurrencia);
                    
                }
            }

            using (VacacionesInterrumpidasBD vcVacacionesInterrumpidasBD = new VacacionesInterrumpidasBD(Motor))
            {
                using (VacacionesAplazadasPrc objAplazadasPrc = new VacacionesAplazadasPrc(Motor))
                {
                    if (EsFiltroFecha)
                        Lista = vcVacacionesInterrumpidasBD.CargarVacacionesTomadasPeriodo(Numvinculacion, PeriodoR, DetOrigen, Dias);
                    else
                        Lista = vcVacacionesInterrumpidasBD.CargarVacacionesTomadas(Numvinculacion, Proceso, DetOrigen, Dias);

                    // No rows: absence mode throws; otherwise a business validation is reported.
                    if (Convert.ToInt32(Lista.Count) == 0)
                    {
                        if (Ausencias == true)
                            throw new ApplicationException("La vinculación no tiene ningun periodo histórico del que se puedan gestionar vacaciones.");

                        Validacion.Agregar("La vinculación no tiene ningun periodo histórico del que se puedan gestionar vacaciones.", null, EVROLIN.HG.Comun.ExcepcionTipo.Negocio, null);
                        Validacion.Validar();
                    }

                    foreach (VacacionesTomadasE item in Lista)
                    {
                        // A period already aplazado for its process stops the scan at the first
                        // such row.
                        if (objAplazadasPrc.ValidarPeriodo(Numvinculacion, item.PERIODO, item.PROCESO) == true)
                        {
                            if (Ausencias == true)
                                throw new ApplicationException("La vinculación cuenta con el periodo " + item.PERIODO.ToString() + " aplazado");

                            Validacion.Agregar("La vinculación cuenta con el periodo " + item.PERIODO.ToString() + " aplazado", null, EVROLIN.HG.Comun.ExcepcionTipo.Negocio, null);
                            Validacion.Validar();
                            break;
                        }
                        else if (FechaIniOcurrencia != DateTime.MinValue || FechaFinOcurrencia != DateTime.MinValue)
                        {
                        // The interruption range is the overlap of the occurrence dates with the
                        // row. Example: for a row of days 5–25, an occurrence of 1–10 gives 5–10
                        // and an occurrence of 20–30 gives 20–25. A row the occurrence does not
                        // overlap can end up with its start after its end.
                        if (FechaIniOcurrencia < item.FECHAINI)
                            item.FECHAINIINTERRUPCION = item.FECHAINI;
                        else
                            item.FECHAINIINTERRUPCION = FechaIniOcurrencia;

                        if (FechaFinOcurrencia > item.FECHAFIN)
                            item.FECHAFININTERRUPCION = item.FECHAFIN;
                        else
                            item.FECHAFININTERRUPCION = FechaFinOcurrencia;

                        if (Ausencias == true)
                        {
                                // Absence mode only takes rows the occurrence touches: its start
                                // falls inside the row, its end falls inside the row, or it covers
                                // the whole row.
                                if ((FechaIniOcurrencia >= item.FECHAINI && FechaIniOcurrencia <= item.FECHAFIN) ||
                                 (FechaFinOcurrencia >= item.FECHAINI && FechaFinOcurrencia <= item.FECHAFIN) ||
                                 (FechaIniOcurrencia < item.FECHAINI && FechaFinOcurrencia > item.FECHAFIN))
                                {

                                    // DIAS becomes the calendar days of the clipped range.
                                    item.DIAS = vcVacacionesInterrumpidasBD.TotalDiasCalendario(item.FECHAINIINTERRUPCION, item.FECHAFININTERRUPCION);

                                    // A row is selected only if both its start and its end differ
                                    // from those of the previously selected row. iniR and finR
                                    // start at MinValue, so the first overlapping row is always
                                    // selected.
                                    if (iniR != item.FECHAINI && finR != item.FECHAFIN)
                                    {
                                        item.EsSeleccionado = true;
                                        iniR = item.FECHAINI;
                                        finR = item.FECHAFIN;
                                    }
                                }
                            }
                        }
                    }

                    if (Ausencias)
                    {
                        // Unselected rows are removed. The i-- after RemoveAt stops the following
                        // row from being skipped.
                        for (int i = 0; i < Lista.Count(); i++)
                        {
                            if (!Lista[i].EsSeleccionado == true)
                            {
                                Lista.RemoveAt(i);
                                i--;
                            }
                        }
                    }
                    else if (string.Compare(Modo, "U", true) != 0)
                    {
                        // Outside absence mode, unless Modo is "U" (compared case-insensitively),
                        // rows whose taken range lies wholly inside their interruption range are
                        // marked and then removed. Any row already marked selected is removed as
                        // well.
                        for (int i = 0; i < Lista.Count(); i++)
                        {
                            if (Lista[i].FECHAFININTERRUPCION != null && Lista[i].FECHAFININTERRUPCION != DateTime.MinValue)
                            {
                                                                    if (Lista[i].FECHAINI >= Lista[i].FECHAINIINTERRUPCION && Lista[i].FECHAFIN <= Lista[i].FECHAFININTERRUPCION)
                                        Lista[i].EsSeleccionado = true;
                                }

                                if (Lista[i].EsSeleccionado == true)
                                {
                                    Lista.RemoveAt(i);
                                    i--;
                                }
                        }
                    }

                    return Lista;
                }
            }
        }
    }

    public bool EsObligatorio()
    {
        // Whether the administrative act is mandatory, read under the key "CLVInterrumpir".
        using (UtilHGBD objUtilHGBD = new UtilHGBD(Motor))
        {
            return objUtilHGBD.EsObligatorio("CLVInterrumpir");
        }
    }

        /// <summary>
        /// Checks and normalises the model and the list before Insertar writes anything. In absence
        /// mode most failures throw ApplicationException at once; otherwise they are added to
        /// Validacion and handed to Validar at several points. It also clips interruption dates in
        /// absence mode and stores zero motive and act codes as null.
        /// </summary>
        public void ValidaModelo(VacacionesInterrumpidas_MCL Modelo, List<VacacionesTomadasE> lista, bool Ausencias,decimal CodSituacionLaboral)
    {
        bool ActoAdministrativo = EsObligatorio();

        // The act checks apply only outside absence mode when acts are mandatory, and only the
        // first failing one is reported.
        if (ActoAdministrativo == true && Modelo.ACTOADMINISTRATIVOFECHA == System.DateTime.MinValue && Ausencias == false)
            Validacion.Agregar("La Fecha Acto Administrativo no es Válida.", null, EVROLIN.HG.Comun.ExcepcionTipo.Negocio, null);
        else if (ActoAdministrativo == true && string.IsNullOrWhiteSpace(Modelo.ACTOADMINISTRATIVONUMERO) && Ausencias == false)
            Validacion.Agregar("El número Acto Administrativo no es Válido.", null, EVROLIN.HG.Comun.ExcepcionTipo.Negocio, null);
        else if (ActoAdministrativo == true && Modelo.CODACTOADMINISTRATIVO.Equals(0) && Ausencias == false)
            Validacion.Agregar("El  Acto Administrativo no es Válido.", null, EVROLIN.HG.Comun.ExcepcionTipo.Negocio, null);

        // A motive of 0 is an error outside absence mode; a null motive is not checked here.
        if(Ausencias == false && Modelo.CODVACACIONESMOTIVO != null && Modelo.CODVACACIONESMOTIVO == 0)
            Validacion.Agregar("Debe  ingresar un motivo.", null, EVROLIN.HG.Comun.ExcepcionTipo.Negocio, null);

        if (!Validar.EsNumero(Modelo.NUMVINCULACION.ToString()))
            Validacion.Agregar("El número de " + UtilHG.LeerAppSettings("EtiquetaEmpleado", "Empleado") + " no es válido", null, EVROLIN.HG.Comun.ExcepcionTipo.Negocio, null);

        // A motive of 0 is stored as null. In absence mode, any non-null subtype also clears the
        // motive.
        if (Modelo.CODVACACIONESMOTIVO == 0 || (Ausencias && (Modelo.CODAUSENCIASUBTIPO > 0 || Modelo.CODAUSENCIASUBTIPO != null)))
            Modelo.CODVACACIONESMOTIVO = null;

        // An act code of 0, such as the "Seleccionar..." entry from ListaActo, is stored as null.
        if (Modelo.CODACTOADMINISTRATIVO == 0)
            Modelo.CODACTOADMINISTRATIVO = null;

        // At least one row must be selected.
        if (lista.Where(x => x.EsSeleccionado == true).Count().Equals(0))
        {
            if (Ausencias == true)
                throw new ApplicationException("No se ha escogido ningun periodo para gestionar.");

            Validacion.Agregar("No se ha escogido ningun periodo para gestionar.", null, EVROLIN.HG.Comun.ExcepcionTipo.Negocio, null);
            Validacion.Validar();
        }

        foreach (VacacionesTomadasE item in lista)
        {
            // In absence mode every row's interruption range is first clipped to its taken range,
            // selected or not, so the checks below pass for clipped rows.
            if (Ausencias)
            {
                if (item.FECHAINIINTERRUPCION < item.FECHAINI)
                    item.FECHAINIINTERRUPCION = item.FECHAINI;

                if (item.FECHAFININTERRUPCION > item.FECHAFIN)
                    item.FECHAFININTERRUPCION = item.FECHAFIN;
            }

            if (item.EsSeleccionado == true)
            {
                // The start must lie within the taken range, and a MinValue start passes the
                // lower-bound test. Only the first of the three row checks that fails is reported.
                if ((item.FECHAINIINTERRUPCION != DateTime.MinValue && item.FECHAINIINTERRUPCION < item.FECHAINI) || item.FECHAINIINTERRUPCION > item.FECHAFIN)
                {
                    if (Ausencias == true)
                        throw new ApplicationException("La fecha inicial de interrupcion debe estar contenida dentro de las fechas del rango de vacaciones tomadas. Periodo " + item.PERIODO.ToString());

                    Validacion.Agregar("La fecha inicial de interrupcion debe estar contenida dentro de las fechas del rango de vacaciones tomadas. Periodo " + item.PERIODO.ToString(), null, EVROLIN.HG.Comun.ExcepcionTipo.Negocio, null);
                }
                else if ((item.FECHAFININTERRUPCION != DateTime.MinValue && item.FECHAFININTERRUPCION < item.FECHAINI) || item.FECHAFININTERRUPCION > item.FECHAFIN)
                {
                    if (Ausencias == true)
                        throw new ApplicationException("La fecha final de interrupcion debe estar contenida dentro de las fechas del rango de vacaciones tomadas. Periodo " + item.PERIODO.ToString());

                    Validacion.Agregar("La fecha final de interrupcion debe estar contenida dentro de las fechas del rango de vacaciones tomadas. Periodo " + item.PERIODO.ToString(), null, EVROLIN.HG.Comun.ExcepcionTipo.Negocio, null);
                }
                else if (item.DIAS > (item.DIASTIPO == "H" ? Fecha.DateDiff("D", item.FECHAINI, item.FECHAFIN) + 1 : item.DIASTOMADOS))
                {
                    if (Ausencias == true)
                        throw new ApplicationException("La cantidad de días interrumpidos debe ser menor o igual a la de dias tomados. Periodo " + item.PERIODO.ToString());

                    Validacion.Agregar("La cantidad de días interrumpidos debe ser menor o igual a la de dias tomados. Periodo " + item.PERIODO.ToString(), null, EVROLIN.HG.Comun.ExcepcionTipo.Negocio, null);
                }

                // Row errors are handed to Validar before the overlap lookup.
                Validacion.Validar();
                using (VacacionesInterrumpidasBD vcVacacionesInterrumpidasBD = new VacacionesInterrumpidasBD(Motor))
                {
                    VacacionesInterrumpidasDet_MCL Modelo1 = new VacacionesInterrumpidasDet_MCL();
                    // Any existing interruption detail for the vinculación that overlaps these
                    // dates counts as a conflict.
                    Modelo1 = vcVacacionesInterrumpidasBD.SeCruzaFechasInterrumpidas(item.FECHAINIINTERRUPCION, item.FECHAFININTERRUPCION, Modelo.NUMVINCULACION);
                    if (Modelo1 != null)
                    {
                        if (Ausencias == true)
                            throw new ApplicationException("Ya exite un proceso de interrupción con  las mismas fechas, por favor verifique.");

                        Validacion.Agregar("Ya exite un proceso de interrupción con  las mismas fechas, por favor verifique.", null, EVROLIN.HG.Comun.ExcepcionTipo.Negocio, null);

                    }
                    Validacion.Validar();
                }
                if (Ausencias == true)
                {
                    // Absence mode needs a situation code, and 0 throws.
                    if (CodSituacionLaboral == 0)
                        throw new ApplicationException("El campo Situacion Laboral NO es valido");
                }

            }

        }

        using (VacacionesAplazadasBD vcVacacionesAplazadasBD = new VacacionesAplazadasBD(Motor))
        {
            // The vinculación must be active, checked once after all rows.
            if (vcVacacionesAplazadasBD.EsVinculacionActiva(Modelo.NUMVINCULACION) == false)
            {
                if (Ausencias == true)
                    throw new ApplicationException("La vinculación debe estar activa.");

                Validacion.Agregar("La vinculación debe estar activa.", null, EVROLIN.HG.Comun.ExcepcionTipo.Negocio, null);
            }

            Validacion.Validar();
        }


        using (UtilHGBD vcUtilHGBD = new UtilHGBD(Motor))
        {
            decimal Vin_det = 0;
            decimal codFrecuencia = 0;

            using (VinculacionDetBD obj = new VinculacionDetBD(Motor))
            {
                // Checks the cronograma for periodic novelties under the frequency of the latest
                // vinculación detail. A false state throws in absence mode and is otherwise
                // reported as a warning (Advertencia).
                Vin_det = obj.ObtenerVinculacionDetUltima(Modelo.NUMVINCULACION);
                codFrecuencia = vcUtilHGBD.CodFrecuencia(Modelo.NUMVINCULACION, Vin_det);
            }
            EstadoCronograma Estado = vcUtilHGBD.CronogramaNovedad(enumNovedadTipo.Periodicas, null,codFrecuencia );
            if (Estado.ObtenerEstado() == false)
            {
                if (Ausencias == true)
                    throw new ApplicationException(Estado.ObtenerMensaje().ToString());

                Validacion.Agregar(Estado.ObtenerMensaje().ToString(), null, EVROLIN.HG.Comun.ExcepcionTipo.Advertencia, null);
                Validacion.Validar();
            }
        }
    }

    public decimal TotalDiasCalendario(DateTime FechaIni, DateTime FechaFin)
    {
        // Calendar-day count between two dates as the BD layer computes it; the helpers in this
        // class call the BD method directly.
        using (VacacionesInterrumpidasBD vcVacacionesInterrumpidasBD = new VacacionesInterrumpidasBD(Motor))
        {

            return vcVacacionesInterrumpidasBD.TotalDiasCalendario(FechaIni, FechaFin);
        }
    }

    #region Seleccionar

    /// <summary>
    /// Returns the stored interruption, or the given model itself when nothing is found, so callers
    /// never receive null from this method.
    /// </summary>
    public VacacionesInterrumpidas_MCL Seleccionar(VacacionesInterrumpidas_MCL Modelo)
    {
        VacacionesInterrumpidas_MCL item = null;

        using (VacacionesInterrumpidasBD vcVacacionesInterrumpidasBD = new VacacionesInterrumpidasBD(Motor))
        {
                item = vcVacacionesInterrumpidasBD.Seleccionar(Modelo);
        }

        if (item == null || item == default(VacacionesInterrumpidas_MCL))
        {
            return Modelo;
        }

        return item;
    }

        #endregion Seleccionar

        #region Actualizar
        /// <summary>
        /// Updates through the BD layer and returns the same model instance.
        /// </summary>
        public VacacionesInterrumpidas_MCL Actualizar(VacacionesInterrumpidas_MCL Modelo)
    {
        using (VacacionesInterrumpidasBD vcVacacionesInterrumpidasBD = new VacacionesInterrumpidasBD(Motor))
        {
            vcVacacionesInterrumpidasBD.Actualizar(Modelo);
        }

        return Modelo;
    }

    #endregion Actualizar

    #region Eliminar

    /// <summary>
    /// Metodo  Eliminar
    /// </summary>
    public bool Eliminar(VacacionesInterrumpidasDet_MCL Modelo)
    {
        // Re-reads the record from its model and deletes that fresh copy. Returns false when
        // nothing is found.
        using (VacacionesInterrumpidasBD vcVacacionesInterrumpidasBD = new VacacionesInterrumpidasBD(Motor))
        {
                Modelo = vcVacacionesInterrumpidasBD.Seleccionar(Modelo);

                if (Modelo == null)
                return false;
                vcVacacionesInterrumpidasBD.Eliminar(Modelo);

            return true;
        }

    }

    /// <summary>
    /// Metodo  Eliminar
    /// </summary>        
    public bool Eliminar(VacacionesInterrumpidas_MCL Modelo)
    {
        // Same pattern for the interruption header: look up, return false when absent, otherwise
        // delete.
        using (VacacionesInterrumpidasBD vcVacacionesInterrumpidasBD = new VacacionesInterrumpidasBD(Motor))
        {
                Modelo = vcVacacionesInterrumpidasBD.Seleccionar(Modelo);

                if (Modelo == null)
                return false;
                vcVacacionesInterrumpidasBD.Eliminar(Modelo);

            return true;
        }

    }

    /// <summary>
    /// Metodo  Eliminar
    /// </summary>
    public bool Eliminar(NovPeriodica_MCL Modelo)
    {
        // Same pattern for a NovPeriodica row.
        using (VacacionesInterrumpidasBD vcNovPeriodicaBD = new VacacionesInterrumpidasBD(Motor))
        {
                Modelo = vcNovPeriodicaBD.Seleccionar(Modelo);

                if (Modelo == null)
                return false;

            vcNovPeriodicaBD.Eliminar(Modelo);

            return true;
        }

    }

    /// <summary>
    /// Metodo  Eliminar
    /// </summary>     
    public bool Eliminar(NovOcasional_MCL Modelo)
    {
        // Same pattern for a NovOcasional row.
        using (VacacionesInterrumpidasBD vcNovOcasionalBD = new VacacionesInterrumpidasBD(Motor))
        {
                Modelo = vcNovOcasionalBD.Seleccionar(Modelo);

                if (Modelo == null)
                return false;

            vcNovOcasionalBD.Eliminar(Modelo);

            return true;
        }

    }

    /// <summary>
    /// Método  Eliminar
    /// </summary>
    public bool Eliminar(Liquidacion_MCL Modelo)
    {
        // Same pattern for a liquidation row.
        using (VacacionesInterrumpidasBD vcLiquidacionBD = new VacacionesInterrumpidasBD(Motor))
        {
                Modelo = vcLiquidacionBD.Seleccionar(Modelo);

                if (Modelo == null)
                return false;
            vcLiquidacionBD.Eliminar(Modelo);
     
            return true;
        }

    }

    #endregion

    #region Validar

    /// <summary>
    /// Método Validar Número de Vinculación
    /// </summary>
    public void ValidaNumVinculacion(decimal Numvinculacion,bool Ausencias)
    {
        // Both checks act only on positive numbers, so a vinculación of 0 passes them.
        if (!Validar.EsNumero(Numvinculacion.ToString()) && Numvinculacion > 0)
        {
            if (Ausencias == true)
                throw new ApplicationException("El número de " + UtilHG.LeerAppSettings("EtiquetaEmpleado", "Empleado") + " no es válido");

            Validacion.Agregar("El número de " + UtilHG.LeerAppSettings("EtiquetaEmpleado", "Empleado") + " no es válido", null, EVROLIN.HG.Comun.ExcepcionTipo.Negocio, null);
            Validacion.Validar();
        }

        using (VacacionesTomadas2BD vcVacacionesTomadas2BD = new VacacionesTomadas2BD(Motor))
        {
            // An inactive vinculación throws in absence mode; otherwise a validation is queued,
            // and Validar runs in either case.
            if (vcVacacionesTomadas2BD.EsVinculacionActiva(Numvinculacion) == false && Numvinculacion > 0)
            {
                if (Ausencias == true)
                    throw new ApplicationException("La Vinculación debe estar activa.");

                Validacion.Agregar("La Vinculación debe estar activa.", null, EVROLIN.HG.Comun.ExcepcionTipo.Negocio, null);
            }

            Validacion.Validar();
        }

    }

    #endregion

    public ReintegroVacacionesEGeneral ObtenerReintegros(decimal NumVinculacion, decimal DetOrigen)
    {
        ReintegroVacacionesEGeneral ModeloReintegro = new ReintegroVacacionesEGeneral();

        using (VacacionesInterrumpidasBD vcVacacionesInterrumpidasBD = new VacacionesInterrumpidasBD(Motor))
        {
            // The lists are filled only when DetOrigen is positive; otherwise a new model comes
            // back with none of them set.
            if (!string.IsNullOrWhiteSpace(NumVinculacion.ToString()) && !string.IsNullOrWhiteSpace(DetOrigen.ToString()) && DetOrigen > 0)
            {
                    ModeloReintegro.ListaNovPeriodica= vcVacacionesInterrumpidasBD.CargarNovPeriodicaOrigen(NumVinculacion, DetOrigen);
                    ModeloReintegro.LIstaNovOcasional = vcVacacionesInterrumpidasBD.CargarNovOcasionalOrigen(NumVinculacion, DetOrigen);
                    // The liquidation history is loaded for the whole vinculación, not only for
                    // DetOrigen.
                    ModeloReintegro.ListaHistoricoLiquidacion = vcVacacionesInterrumpidasBD.CargarHistoricoLiquidacion(NumVinculacion);
                    ModeloReintegro.OrigenNovedad = 16;   //ausencia aplazada
            }
        }
        return ModeloReintegro;
    }

    public bool ValidarPeriodo(decimal Numvincualcion, decimal Periodo)
    {
        using (VacacionesInterrumpidasBD vcVacacionesInterrumpidasBD = new VacacionesInterrumpidasBD(Motor))
        {
            // Passes a detail model with only the vinculación and the period set to
            // ValidarProceso, and returns its answer.
            VacacionesInterrumpidasDet_MCL Modelo = new VacacionesInterrumpidasDet_MCL();
            Modelo.NUMVINCULACION = Numvincualcion;
            Modelo.PERIODO = Periodo;
            return vcVacacionesInterrumpidasBD.ValidarProceso(Modelo);
        }
    }

    public void CambiarEstadoVacacionesDerecho(decimal NumVinculacion, decimal Periodo, string Estado, BDContextoVacaciones bDContexto)
    {
        VacacionesDerecho_MCL Modelo = new VacacionesDerecho_MCL();

        using (VacacionesInterrumpidasBD vcVacacionesInterrumpidasBD = new VacacionesInterrumpidasBD(Motor))
        {
            // Reads and updates the entitlement through the shared context. A missing entitlement
            // throws, which in Insertar rolls back the whole transaction.
            Modelo = vcVacacionesInterrumpidasBD.SeleccionarVacacionesDerecho(NumVinculacion, Periodo,bDContexto);
            if (Modelo != null)
            {
                Modelo.ESTADO = Estado;
                vcVacacionesInterrumpidasBD.ActualizarEstadoVacacionesDerecho(Modelo, bDContexto);
            }
            else
            {
                throw new ApplicationException("No se encontro registros en  vacaciones Derecho. ");
            }
        }
    }

    /// <summary>
    /// Rewrites the historical liquidation rows of the interrupted period so the interrupted days
    /// move to the rescheduled span dtFechaIni–dtFechaFin. It covers every concept in the
    /// CONLIQDISTINT and CONSUMALIQDIAS collections. For each concept it reads the rows liquidated
    /// on the period's FECHALIQUIDACION, cuts each row around the interruption and revalues it pro
    /// rata, then inserts new rows for the rescheduled days, split at month end.
    /// </summary>
    public void ActualizarLiquidacionHistorica(VacacionesTomadas2_MCL ModeloVacTomadas, decimal dNumVinculacionActual, DateTime dtFechaIni, DateTime dtFechaFin, VacacionesTomadasE item, BDContextoVacaciones bDContexto)
    {
        using (LiquidacionBD vcLiquidacionBD = new LiquidacionBD(Motor))
        {
            using (VacacionesInterrumpidasBD vcVacacionesInterrumpidasBD = new VacacionesInterrumpidasBD(Motor))
            {
                vcLiquidacionBD.CargarColeccionConcepto("CONLIQDISTINT");
                // Copied so the first collection stays as a table of its own when CONSUMALIQDIAS
                // is loaded into the same ColeccionConcepto table next. Merge then adds the second
                // set to the copy.
                ColeccionConceptoDataTable dtDist =  (ColeccionConceptoDataTable)vcLiquidacionBD.dsLiquidacion.Tables["ColeccionConcepto"].Copy();

                DateTime dtFechaIniDef = dtFechaIni;
                DateTime dtFechaFinDef = dtFechaFin;

                vcLiquidacionBD.CargarColeccionConcepto("CONSUMALIQDIAS");
                ColeccionConceptoDataTable recalculoDT = (ColeccionConceptoDataTable)vcLiquidacionBD.dsLiquidacion.Tables["ColeccionConcepto"];

                dtDist.Merge(recalculoDT);

                for (int i = 0; i < dtDist.Rows.Count; i++)
                {

                    List<Liquidacion_MCL> lstModeloLiqui = new List<Liquidacion_MCL>();

                    // Each concept starts again from the original rescheduled span; within one
                    // concept, dtFechaIni advances row by row.
                    dtFechaIni = dtFechaIniDef;
                    dtFechaFin = dtFechaFinDef;

                    lstModeloLiqui = vcVacacionesInterrumpidasBD.SeleccionarHistorico(dNumVinculacionActual, ModeloVacTomadas.FECHALIQUIDACION, dtDist.Rows[i]["CODCONCEPTO"].ToString(),bDContexto);
                    if (lstModeloLiqui != null)
                    {

                        foreach (Liquidacion_MCL ModeloL in lstModeloLiqui)
                        {
                            decimal dNuevoValor = 0; decimal dValor;
                            bool Reinsertar = false;

                            vcLiquidacionBD.NumVinculacion = ModeloL.NUMVINCULACION;
                            vcLiquidacionBD.CodEmpleado = ModeloL.CODEMPLEADO;
                            // valorDias is the day count liquidated on the row's date, summed over
                            // CONSUMALIQDIAS, and valorNomina is the row's amount. Every new value
                            // below uses the daily rate valorNomina / valorDias, so a valorDias of
                            // 0 makes that decimal division throw DivideByZeroException.
                            decimal valorDias = vcVacacionesInterrumpidasBD.SumaConceptoFecha(ModeloL.NUMVINCULACION, "CONSUMALIQDIAS", ModeloL.FECHA, ModeloL.FECHA,bDContexto);
                            decimal valorNomina = ModeloL.VALOR;

                            DateTime FechaJornada = ModeloL.FECHA;
                            // The row covers valorDias days back from its FECHA, but never starts
                            // before its FECHAINI. Example: FECHA day 30 with valorDias 10 gives
                            // day 20; with FECHAINI day 25 it gives day 25.
                            DateTime FechaInicioL = (ModeloL.FECHA.AddDays((double)(valorDias * -1)) < ModeloL.FECHAINI) ? ModeloL.FECHAINI : ModeloL.FECHA.AddDays((double)(valorDias * -1));
                            // The interruption is clipped to the row: its start is raised to
                            // FechaInicioL when it began earlier and reaches it, and its end is
                            // lowered to the row's date. Example: a row of days 20–30 and an
                            // interruption of 15–25 give 20–25.
                            DateTime dtFechaIniInt = (item.FECHAINIINTERRUPCION < FechaInicioL && item.FECHAFININTERRUPCION >= FechaInicioL) ? FechaInicioL : item.FECHAINIINTERRUPCION;
                            DateTime dtFechaFinInt = item.FECHAFININTERRUPCION > FechaJornada ? FechaJornada : item.FECHAFININTERRUPCION;
                            decimal TotalDias = vcVacacionesInterrumpidasBD.TotalDiasCalendario(dtFechaIniInt, dtFechaFinInt);
                            // End of the rescheduled days for this row: dtFechaIni plus the
                            // clipped day count, minus one. Example: a dtFechaIni of day 5 and 6
                            // days give day 10.
                            DateTime dtNuevafechaDev = dtFechaIni.AddDays((int)TotalDias - 1);

                            //Validación para cuando la interrupcion de vacaciones incluye la jornada sea de inicio y fin.
                            if ((dtFechaIniInt >= FechaInicioL && dtFechaIniInt <= FechaJornada) || (dtFechaFinInt >= FechaInicioL && dtFechaIniInt <= FechaJornada))
                            {
                                // The clipped interruption reaches the row's edge at its end or at
                                // its start, where the row's edges are themselves limited by the
                                // taken period.
                                if (((ModeloVacTomadas.FECHAFIN < FechaJornada) ? ModeloVacTomadas.FECHAFIN : FechaJornada) == dtFechaFinInt
                                    || ((FechaInicioL < ModeloVacTomadas.FECHAINI) ? ModeloVacTomadas.FECHAINI : FechaInicioL) == dtFechaIniInt)
                                {

                                    // With a shared start, if the end is shared too, the whole row
                                    // was interrupted and is moved to the rescheduled span
                                    // (Reinsertar).
                                    if (((FechaInicioL < ModeloVacTomadas.FECHAINI) ? ModeloVacTomadas.FECHAINI : FechaInicioL) == dtFechaIniInt)
                                    {
                                        if (((ModeloVacTomadas.FECHAFIN < FechaJornada) ? ModeloVacTomadas.FECHAFIN : FechaJornada) == dtFechaFinInt)
                                        {
                                            //Jornada entre vacaciones reingresadas
                                            DateTime FechaMesAus = new DateTime(dtFechaIni.Year, dtFechaIni.Month, 1);
                                            // dtFechaFinMes is the last day of dtFechaIni's month,
                                            // the latest FECHA a single moved row may carry.
                                            FechaMesAus = FechaMesAus.AddMonths(1);
                                            DateTime dtFechaFinMes = FechaMesAus.AddDays(-1);

                                            // When the rescheduled start is past the span end, the
                                            // end is extended by the clipped day count.
                                            if (dtFechaIni > dtFechaFin)
                                            {
                                                dtFechaFin = dtFechaIni.AddDays((int)TotalDias - 1);
                                            }

                                            ModeloL.FECHAINI = dtFechaIni;
                                            // The new FECHA is the earliest of dtFechaFin,
                                            // dtNuevafechaDev and the month end. The amount is
                                            // reduced only when the span crosses the month end.
                                            // Example: 300 over 30 days, with 12 days up to the
                                            // month end, gives 120.
                                            ModeloL.FECHA = (dtFechaFin > dtNuevafechaDev ? dtNuevafechaDev : dtFechaFin) > dtFechaFinMes ? dtFechaFinMes : (dtFechaFin > dtNuevafechaDev ? dtNuevafechaDev : dtFechaFin);

                                            if ((dtFechaFin > dtNuevafechaDev ? dtNuevafechaDev : dtFechaFin) > dtFechaFinMes)
                                            {
                                                dValor = vcVacacionesInterrumpidasBD.TotalDiasCalendario(dtFechaIni, dtFechaFinMes);
                                                dNuevoValor = (valorNomina / valorDias) * dValor;
                                                ModeloL.VALOR = Util.Redondeo(dNuevoValor, 5, 0);
                                            }
                                            Reinsertar = true;
                                        }
                                        else
                                        {
                                            //Ux Fin Vacaciones < Ux Fin Ausencia, Se lleva la fecha revision ux fin + 1 dia
                                            if (dtFechaFinInt < FechaJornada)
                                            {
                                                ModeloL.FECHAINI = dtFechaFinInt.AddDays(1);
                                                dValor = vcVacacionesInterrumpidasBD.TotalDiasCalendario(dtFechaFinInt.AddDays(1), ModeloL.FECHA);
                                                dNuevoValor = (valorNomina / valorDias) * dValor;
                                                ModeloL.VALOR = Util.Redondeo(dNuevoValor, 5, 0);
                                            }
                                            else //Ux Fin Vacaciones > Ux Fin Ausencia
                                            {
                                                //Jornada entre vacaciones aplazadas y reanudadas
                                                DateTime FechaMesAus = new DateTime(dtFechaIni.Year, dtFechaIni.Month, 1);
                                                // The interruption reaches the row's date, so the
                                                // row is moved whole, as in the fully covered case
                                                // above.
                                                FechaMesAus = FechaMesAus.AddMonths(1);
                                                DateTime dtFechaFinMes = FechaMesAus.AddDays(-1);

                                                if (dtFechaIni > dtFechaFin)
                                                {
                                                    dtFechaFin = dtFechaIni.AddDays((int)TotalDias - 1);
                                                }

                                                ModeloL.FECHAINI = dtFechaIni;
                                                ModeloL.FECHA = (dtFechaFin > dtNuevafechaDev ? dtNuevafechaDev : dtFechaFin) > dtFechaFinMes ? dtFechaFinMes : (dtFechaFin > dtNuevafechaDev ? dtNuevafechaDev : dtFechaFin);

                                                if ((dtFechaFin > dtNuevafechaDev ? dtNuevafechaDev : dtFechaFin) > dtFechaFinMes)
                                                {
                                                    dValor = vcVacacionesInterrumpidasBD.TotalDiasCalendario(dtFechaIni, dtFechaFinMes);
                                                    dNuevoValor = (valorNomina / valorDias) * dValor;
                                                    ModeloL.VALOR = Util.Redondeo(dNuevoValor, 5, 0);
                                                }
                                                Reinsertar = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //Ux Inicio Vacaciones > Ux Inicio Ausencia, Se lleva la fecha revision a ux inicio - 1 dia
                                        ModeloL.FECHA = dtFechaIniInt.AddDays(-1);
                                        // Shared end only: the row ends on the day before the
                                        // interruption and keeps the value of its remaining days.
                                        dValor = vcVacacionesInterrumpidasBD.TotalDiasCalendario(ModeloL.FECHAINI, dtFechaIniInt.AddDays(-1));
                                        dNuevoValor = (valorNomina / valorDias) * dValor;
                                        ModeloL.VALOR = Util.Redondeo(dNuevoValor, 5, 0);
                                    }

                                    // Writes the changed row, passing FechaJornada, its date
                                    // before any change, alongside it.
                                    vcVacacionesInterrumpidasBD.ActualizarLiquidacion(ModeloL, FechaJornada,bDContexto);
                                }
                                //validación para cuando la interrupcion de vacaciones se encuentra dentro de una jornada.
                                else if (((ModeloVacTomadas.FECHAFIN < FechaJornada) ? ModeloVacTomadas.FECHAFIN : FechaJornada) != dtFechaFinInt
                                    && ((FechaInicioL < ModeloVacTomadas.FECHAINI) ? ModeloVacTomadas.FECHAINI : FechaInicioL) != dtFechaIniInt)
                                {
                                    // The interruption lies strictly inside the row. The row is
                                    // cut to end on the day before it, with VALOR and VALORINI
                                    // rescaled. The days after the interruption go to a new row
                                    // that ends at the earlier of FechaJornada and the taken end.
                                    // Example: a row of days 1–30 interrupted on days 10–15 gives
                                    // a row of 1–9 and a new row from day 16.
                                    ModeloL.FECHA = dtFechaIniInt.AddDays(-1);
                                    dValor = vcVacacionesInterrumpidasBD.TotalDiasCalendario(ModeloL.FECHAINI, dtFechaIniInt.AddDays(-1));
                                    dNuevoValor = (valorNomina / valorDias) * dValor;
                                    ModeloL.VALOR = Util.Redondeo(dNuevoValor, 5, 0);
                                    ModeloL.VALORINI = Util.Redondeo(dNuevoValor, 5, 0);
                                    vcVacacionesInterrumpidasBD.ActualizarLiquidacion(ModeloL, FechaJornada,bDContexto);

                                    dValor = vcVacacionesInterrumpidasBD.TotalDiasCalendario(dtFechaFinInt.AddDays(1), FechaJornada);
                                    dNuevoValor = (valorNomina / valorDias) * dValor;
                                    ModeloL.VALOR = Util.Redondeo(dNuevoValor, 5, 0);
                                    InsertarNovedadLiquidacionHistorica(ModeloL, ((FechaJornada < ModeloVacTomadas.FECHAFIN) ? FechaJornada : ModeloVacTomadas.FECHAFIN), dNuevoValor, dtFechaFinInt.AddDays(1), bDContexto);
                                }

                                // Rows that were not moved whole get new rows for the rescheduled
                                // days, split at the month end: one row up to the month end and,
                                // if the span crosses it, another from the first day of the next
                                // month.
                                if (!Reinsertar)
                                {
                                    if (dtFechaIni > ((dtFechaFin > dtNuevafechaDev) ? dtNuevafechaDev : dtFechaFin))
                                    {
                                        dtFechaFin = dtFechaIni.AddDays((int)TotalDias - 1);
                                    }

                                    DateTime FechaMesAus = new DateTime(dtFechaIni.Year, dtFechaIni.Month, 1);
                                    FechaMesAus = FechaMesAus.AddMonths(1);
                                    DateTime dtFechaFinMes = FechaMesAus.AddDays(-1);

                                    dValor = vcVacacionesInterrumpidasBD.TotalDiasCalendario(dtFechaIni, (((dtFechaFin > dtNuevafechaDev) ? dtNuevafechaDev : dtFechaFin) > dtFechaFinMes) ? dtFechaFinMes : (((dtFechaFin > dtNuevafechaDev) ? dtNuevafechaDev : dtFechaFin)));
                                    dNuevoValor = (valorNomina / valorDias) * dValor;
                                    InsertarNovedadLiquidacionHistorica(ModeloL, ((dtFechaFin > dtNuevafechaDev) ? dtNuevafechaDev : dtFechaFin) > dtFechaFinMes ? dtFechaFinMes : ((dtFechaFin > dtNuevafechaDev) ? dtNuevafechaDev : dtFechaFin), dNuevoValor, dtFechaIni, bDContexto);


                                    if (((dtFechaFin > dtNuevafechaDev) ? dtNuevafechaDev : dtFechaFin) > dtFechaFinMes)
                                    {
                                        dValor = vcVacacionesInterrumpidasBD.TotalDiasCalendario(dtFechaFinMes.AddDays(1), ((dtFechaFin > dtNuevafechaDev) ? dtNuevafechaDev : dtFechaFin));
                                        dNuevoValor = (valorNomina / valorDias) * dValor;
                                        InsertarNovedadLiquidacionHistorica(ModeloL, ((dtFechaFin > dtNuevafechaDev) ? dtNuevafechaDev : dtFechaFin), dNuevoValor, dtFechaFinMes.AddDays(1), bDContexto);
                                    }

                                    // The next row of this concept is rescheduled straight after
                                    // this one.
                                    dtFechaIni = ((dtFechaFin > dtNuevafechaDev) ? dtNuevafechaDev : dtFechaFin).AddDays(1);
                                }
                                else
                                {
                                    // Moved rows already carry the days up to the month end, so
                                    // only the part past it needs a new row.
                                    DateTime FechaMesAus = new DateTime(dtFechaIni.Year, dtFechaIni.Month, 1);
                                    FechaMesAus = FechaMesAus.AddMonths(1);
                                    DateTime dtFechaFinMes = FechaMesAus.AddDays(-1);

                                    if (((dtFechaFin > dtNuevafechaDev) ? dtNuevafechaDev : dtFechaFin) > dtFechaFinMes)
                                    {
                                        dValor = vcVacacionesInterrumpidasBD.TotalDiasCalendario(dtFechaFinMes.AddDays(1), ((dtFechaFin > dtNuevafechaDev) ? dtNuevafechaDev : dtFechaFin));
                                        dNuevoValor = (valorNomina / valorDias) * dValor;
                                        InsertarNovedadLiquidacionHistorica(ModeloL, ((dtFechaFin > dtNuevafechaDev) ? dtNuevafechaDev : dtFechaFin), dNuevoValor, dtFechaFinMes.AddDays(1), bDContexto);
                                    }

                                    dtFechaIni = ((dtFechaFin > dtNuevafechaDev) ? dtNuevafechaDev : dtFechaFin).AddDays(1);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Inserts a copy of a liquidation row with a new date, start, amount, sequence and key; every
    /// other field is carried over from itemLiq.
    /// </summary>
    public void InsertarNovedadLiquidacionHistorica(Liquidacion_MCL itemLiq, DateTime Fecha, decimal Valor, DateTime FechaIni,BDContextoVacaciones bDContexto)
    {
        Liquidacion_MCL ModeloLi = new Liquidacion_MCL();
        using (VacacionesInterrumpidasBD vcVacacionesInterrumpidasBD = new VacacionesInterrumpidasBD(Motor))
        {
            ModeloLi.NUMVINCULACION = itemLiq.NUMVINCULACION;
            ModeloLi.CODCONCEPTO = itemLiq.CODCONCEPTO;
            ModeloLi.FECHA = Fecha;
            ModeloLi.CODPROCEDENCIA = itemLiq.CODPROCEDENCIA;
            ModeloLi.CODNOMINA = itemLiq.CODNOMINA;
            // The sequence is the highest existing one for the same vinculación, employee,
            // procedencia, nómina and concept, plus one, read through the shared context.
            ModeloLi.SECUENCIA = vcVacacionesInterrumpidasBD.ObtenerSecuenciaLiquidacion(itemLiq.NUMVINCULACION, itemLiq.CODEMPLEADO, itemLiq.CODPROCEDENCIA,
            itemLiq.CODNOMINA, itemLiq.CODCONCEPTO,bDContexto) + 1;
            ModeloLi.CODEMPLEADO = itemLiq.CODEMPLEADO;
            ModeloLi.VINCULACIONDET = itemLiq.VINCULACIONDET;
            ModeloLi.CLASECONCEPTO = itemLiq.CLASECONCEPTO;
            ModeloLi.TIPOCONCEPTO = itemLiq.TIPOCONCEPTO;
            ModeloLi.CODPROCESO = itemLiq.CODPROCESO;
            // Stored amounts are rounded with Util.Redondeo(…, 5, 0); the key below is built from
            // the unrounded Valor.
            ModeloLi.VALOR = Util.Redondeo(Valor, 5, 0);
            ModeloLi.VALORINI = Util.Redondeo(Valor, 5, 0);
            ModeloLi.FECHANOMINA = itemLiq.FECHANOMINA;
            ModeloLi.FECHAINI = FechaIni;
            ModeloLi.ESTADO = itemLiq.ESTADO;
            ModeloLi.CODTERCERO = itemLiq.CODTERCERO;
            ModeloLi.CODTERCEROANT = itemLiq.CODTERCEROANT;
            ModeloLi.VALORNOVOCASIONAL = itemLiq.VALORNOVOCASIONAL;
            ModeloLi.VALORNOVPERIODICA = itemLiq.VALORNOVPERIODICA;
            ModeloLi.REFERENCIANOVEDAD = itemLiq.REFERENCIANOVEDAD;
            ModeloLi.VALORTOTAL = itemLiq.VALORTOTAL;
            ModeloLi.VALORACUMULADO = itemLiq.VALORACUMULADO;
            ModeloLi.CTADEBITO = itemLiq.CTADEBITO;
            ModeloLi.CTACREDITO = itemLiq.CTACREDITO;
            ModeloLi.VIGENCIA = itemLiq.VIGENCIA;
            ModeloLi.NUMCERTIFICADO = itemLiq.NUMCERTIFICADO;
            ModeloLi.NUMCOMPROMISO = itemLiq.NUMCOMPROMISO;
            ModeloLi.NUMORDEN = itemLiq.NUMORDEN;
            ModeloLi.CODUNIDAD = itemLiq.CODUNIDAD;
            ModeloLi.CODRECURSO = itemLiq.CODRECURSO;
            ModeloLi.CODGASTO = itemLiq.CODGASTO;
            ModeloLi.VALORBASE = itemLiq.VALORBASE;
            ModeloLi.NOMINAREF = itemLiq.NOMINAREF;
            ModeloLi.SECUENCIAREF = itemLiq.SECUENCIAREF;
            ModeloLi.CLAVELIQUIDACION = ClaveLiquidacion(itemLiq.NUMVINCULACION, itemLiq.CODCONCEPTO, Fecha,
            itemLiq.CODPROCEDENCIA, itemLiq.CODNOMINA, Valor);
            //Fecha de consulta en histórico
            ModeloLi.FECHALIQUIDACION = itemLiq.FECHALIQUIDACION;
            ModeloLi.USUARIO = itemLiq.USUARIO;
            ModeloLi.SECUENCIANOVPERIODICA = itemLiq.SECUENCIANOVPERIODICA;
            ModeloLi.SECUENCIANOVOCASIONAL = itemLiq.SECUENCIANOVOCASIONAL;
            ModeloLi.CODCENTROCOSTO = itemLiq.CODCENTROCOSTO;
            ModeloLi.CODESQUEMA = itemLiq.CODESQUEMA;
            ModeloLi.CODPRESUPUESTOTIPO = itemLiq.CODPRESUPUESTOTIPO;
            ModeloLi.CODCONCEPTOBASE = itemLiq.CODCONCEPTOBASE;
            vcVacacionesInterrumpidasBD.Insertar(ModeloLi,bDContexto);
        }
    }

    /// <summary>
    /// Método que ObtenerNumvinculación
    /// </summary>
    /// <param name="CodEmpleado"></param>
    /// <returns>NumVinculacion</returns>
    public decimal ObtenerNumvinculacion(decimal CodEmpleado)
    {
        using (VinculacionBD objCLVinculacionBD = new VinculacionBD(Motor))
        {
            return objCLVinculacionBD.ObtenerNumvinculacion(CodEmpleado);
        }
    }

    /// <summary>
    /// Builds a 10-character key from the liquidation fields. Each field becomes exactly 10
    /// characters, right-padded with spaces or truncated, except Valor, which is left-padded. The
    /// characters at each position are XORed together with the seed's character at that position
    /// and mapped to a printable character.
    /// </summary>
    public string ClaveLiquidacion(decimal dNumVinculacion, string CodConcepto, DateTime Fecha, decimal CodProcedencia, string CodNomina, decimal Valor)
    {
        string SemillaClave = "CHANGE_ME!";
        string sClave = "";

        string paraNumvin = (dNumVinculacion.ToString().PadRight(10)).Substring(0, 10);
        // The concept text appears twice before truncation, so "VACNS" fills its slot as
        // "VACNSVACNS", while a concept of 10 or more characters fills the slot by itself.
        string paraCodConcepto = (CodConcepto + CodConcepto.PadRight(10)).Substring(0, 10);
        // Fecha.ToString uses the current culture, so the first 10 characters of the date text,
        // and with them the key, depend on the thread's culture settings.
        string paraFecha = (Fecha.ToString().PadRight(10)).Substring(0, 10);
        string paraCodProcedencia = (CodProcedencia.ToString().PadRight(10)).Substring(0, 10);
        string paraCodNomina = (CodNomina.ToString().PadRight(10)).Substring(0, 10);
        // Valor is right-aligned in its slot, and its text also follows the current culture's
        // decimal separator.
        string paraValor = (Valor.ToString().PadLeft(10)).Substring(0, 10);

        // ('~' - '!') is 93, so each XOR result taken modulo 93 plus 33 ('!') gives a character
        // from '!' to '}'. Example: an XOR of 200 gives 200 % 93 = 14, plus 33 is 47, which is
        // '/'.
        for (int i = 0; i <= 9; i++)
            sClave += Convert.ToChar((SemillaClave[i] ^ paraNumvin[i] ^ paraCodConcepto[i] ^ paraFecha[i] ^ paraCodProcedencia[i] ^ paraCodNomina[i] ^ paraValor[i]) % Convert.ToChar('~' - '!') + '!');
        return sClave;
    }

    #endregion "Métodos"
}
}
