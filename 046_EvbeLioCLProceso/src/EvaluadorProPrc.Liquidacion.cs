/*
 * Converts a retiring link's pending vacation into vacation-taken records and occasional
 * novelties, runs partial and per-position costing liquidations, and provides the entry points
 * that configure and run liquidation and costing processes. The start methods
 * (IniciarLiquidarProceso and both IniciarCosteoProceso overloads) store the option, list and
 * status code in shared fields and create prcProcesoEstado, which the run methods then read, so a
 * start method has to be called first. LiquidarCosteo, LiquidarVinculaciones and
 * LiquidarRetroActivos load a list through bdLiq and process each item in order. After each item
 * they report progress through prcProcesoEstado, and they stop early once bCancelarProceso is set.
 * Per-item evaluation follows the sequence of loading symbols, formulation and variables,
 * evaluating formulas and then saving or copying the results.
 */
#region Librerias
using System;
using EvbeLio.CL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
#endregion

namespace EvbeLio.CL.Proceso
{
    public partial class EvaluadorProPrc : BasePrc
    {
        /// <summary> 
        /// Este proceso inserta vacaciones pendientes cuando la vinculación termina
        /// VacacionesUltimoPeriodo busca el ultimo periodo de vacaciones
        /// Se toman todas las vacaciones pendientes en el ultimo periodo y periodos anteriores
        /// </summary>
        public void InsertarVacacionesTomadasPendientes(DateTime FechaRetiro, DateTime FechaLiqNovOcasional)
        {
            int iCodCalendario;
            int iPeriodoCorto = 0;
            // dDiasFestVnPD accumulates the compensated days that become the VACLD novelty.
            // dDiasTotal counts 31st days and dDiasFebrero counts February 29th days crossed by
            // the vacation when the method is "H".
            decimal dDiasHabilesPEAct, dDiasFestVnPD = 0, dDiasFestVnPT = 0, dDiasActivoPE, dDiaFijos, dDiasTotal = 0, dDiasAux, dDiasFebrero = 0, dUltimoPeriodo;
            DateTime dtFecha = DateTime.Now, dtFechaActivo = DateTime.Now, dtFechaIniAct, dtFechaFinAct;
            object oPeriodoCorto = null, oVacorPeriodo = null;
            string sTipoDiaCompensa = "", sCodNovAVT;
            decimal dSecAVT;
            bool bExistioPeriodo = false;
            // A zero result means no last vacation-entitlement period was found, which selects the
            // fallback date range below.
            dUltimoPeriodo = bdLiq.VacacionesUltimoPerido(dNumVinculacion);
            // These fixed values are passed as the second argument of every vacation-taken header
            // and detail insert. The first one is also passed to every occasional novelty insert.
            dDiasHabilesPEAct = 999;
            dDiasActivoPE = 998;
            if (dUltimoPeriodo != 0)
            {
                dtFechaIniAct = bdLiq.ObtenerFechaIniVacDerecho(dUltimoPeriodo);
                dtFechaFinAct = bdLiq.ObtenerFechaFinVacDerecho(dUltimoPeriodo);
            }
            else
            {
                // Without a recorded period, the range runs from the company hire date to the
                // retirement date.
                dtFechaIniAct = drVinculacion.FechaIngresoEmpresa;
                dtFechaFinAct = FechaRetiro;
            }
            // Both data objects stay open for all the inserts below and are disposed when the
            // method returns, even if an insert throws.
            using (VacacionesTomadas2BD vacAnt = new VacacionesTomadas2BD(Motor))
            {
                using (NovOcasionalBD novOcasional = new NovOcasionalBD(Motor))
                {
                    // Nothing is written, not even the header, unless at least one pending
                    // vacation row exists.
                    bdLiq.CargarVacacionesPendientes();
                    if (bdLiq.TablaVacacionesPendientes.Rows.Count > 0)
                    {
                        // The header uses the retirement date for all four date fields, so the
                        // taken days are dated at retirement.
                        vacAnt.Insertar(dNumVinculacion, dDiasHabilesPEAct, "R", FechaRetiro, FechaRetiro, FechaRetiro, FechaRetiro, "D",
                            DBNull.Value, DBNull.Value, DBNull.Value, DateTime.Now, DBNull.Value, Motor.Certificado.Usuario, "N", DBNull.Value);

                        if (dDiasFestVnPT != decimal.Zero)
                        {
                            dSecAVT = SecuenciaNovOcasional("DPRVA");
                            novOcasional.Insertar(dNumVinculacion, "DPRVA", "VN", FechaLiqNovOcasional, FechaRetiro, "R", dDiasFestVnPT,
                                3, dDiasHabilesPEAct, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND",
                            dSecAVT, DBNull.Value, "N", null, null);
                        }

                        dtFecha = FechaRetiro;
                        // The calendar code lets the "H" method count working days on the link's
                        // own calendar.
                        iCodCalendario = (int)bdLiq.CodCalendarioVinculacion();
                        // The compensation method decides how each period's pending days turn into
                        // compensated days: "H" counts working days on the calendar, "C" takes the
                        // days as calendar days, and "F" scales a fixed number of days. Any other
                        // value adds nothing to dDiasFestVnPD.
                        sTipoDiaCompensa = bdLiq.MetodoCompensacionRetiro(drVinculacion.CodVacacionesMetodo);
                        /// Se cargan vacaciones pendientes a cada período y hasta la fecha de vinculación
                        foreach (LiquidacionDs.VacacionesPendientesRow drVacPend in bdLiq.TablaVacacionesPendientes)
                        {
                            // Only rows whose Periodo is not 999 add to iPeriodoCorto, which is
                            // later sent as the amount of the CS_VNPD and CS_VNPT novelties.
                            if (drVacPend.Periodo != 999)
                                iPeriodoCorto += 1;
                            // Each pending period gets one detail row under the header inserted
                            // above, carrying that period's days.
                            vacAnt.InsertarDet(dNumVinculacion, dDiasHabilesPEAct, drVacPend.Periodo, "D", FechaRetiro, FechaRetiro, drVacPend.Dias);
                            switch (sTipoDiaCompensa)
                            {
                                // The "H" method lays the periods end to end on the calendar. Each
                                // period starts on dtFecha, and dtFecha moves to the next working
                                // day after the period ends.
                                case "H":
                                    using (UtilHGBD utilHGBD = new UtilHGBD(Motor))
                                    {
                                        // Fractional days are rounded up, so 2.5 pending days
                                        // spans 3 working days. The number of calendar days
                                        // between start and end, which includes weekends and
                                        // holidays, is what gets added.
                                        dtFechaActivo = utilHGBD.SumaDiasHabiles(iCodCalendario, dtFecha, (int)decimal.Ceiling(drVacPend.Dias));
                                        // A non-zero Configuracion.dDecRedondeo is used as the
                                        // number of decimals to round to. Zero adds the difference
                                        // unrounded.
                                        if (Configuracion.dDecRedondeo != 0)
                                            dDiasFestVnPD += decimal.Round(Fecha.DiferenciaDias(dtFecha, dtFechaActivo), int.Parse(Configuracion.dDecRedondeo.ToString()));
                                        else
                                            dDiasFestVnPD += Fecha.DiferenciaDias(dtFecha, dtFechaActivo);
                                        // The next period starts on the following working day, so
                                        // periods do not overlap. dtFechaActivo keeps the end of
                                        // the last period for the month-end count further down.
                                        dtFecha = utilHGBD.FechaHabilSiguiente(iCodCalendario, dtFechaActivo);
                                    }
                                    break;
                                // With rounding configured, the days are rounded to that many
                                // decimals. Without it, the cast to int drops the fraction, so 7.8
                                // adds 7.
                                case "C":
                                    if (Configuracion.dDecRedondeo != 0)
                                        dDiasFestVnPD += decimal.Round((decimal)drVacPend.Dias, int.Parse(Configuracion.dDecRedondeo.ToString()));
                                    else
                                        dDiasFestVnPD += (int)drVacPend.Dias;
                                    break;
                                // Fixed-days and period length are read again for every row, from
                                // the link's vacation method with argument 1.
                                case "F":
                                    dDiaFijos = bdLiq.ObtenerDiasFijosCompensacion(drVinculacion.CodVacacionesMetodo);
                                    bdLiq.VacacionesDiasDerecho(drVinculacion.CodVacacionesMetodo, 1, ref oPeriodoCorto, ref oVacorPeriodo);
                                    // A period of exactly the full length earns all the fixed
                                    // days. This break leaves only the switch, so the loop goes on
                                    // to the next row.
                                    if ((decimal)oPeriodoCorto == drVacPend.Dias)
                                    {
                                        dDiasFestVnPD += dDiaFijos;
                                        break;
                                    }
                                    // Shorter periods earn a proportional share. For example, 10
                                    // pending days with 15 fixed days over a 30-day period gives
                                    // 10 × 15 / 30 = 5.
                                    dDiasAux = (drVacPend.Dias * dDiaFijos) / (decimal)oPeriodoCorto;
                                    // Rounding uses the configured decimals, otherwise the share
                                    // is truncated, so 4.9 becomes 4.
                                    if (Configuracion.dDecRedondeo != decimal.Zero)
                                        dDiasFestVnPD += decimal.Round(dDiasAux, int.Parse(Configuracion.dDecRedondeo.ToString()));
                                    else
                                        dDiasFestVnPD += decimal.Truncate(dDiasAux);
                                    break;
                            }
                        }
                        /// Cuando existan vacaciones de un período y además se haya cumplido el tiempo para tener vacaciones del otro periodo, 
                        /// las vacaciones se deben asignar a licencias de desplazamiento en el periodo en que se cumplio el tiempo.
                        bdLiq.CargarVacacionesAplazadasDerecho();
                        // Deferred-entitlement rows get their own header, with the second fixed
                        // value, and their own details. Their compensated days add to the same
                        // dDiasFestVnPD total.
                        if (bdLiq.TablaVacacionesAplazadasDer.Count > 0)
                        {
                            vacAnt.Insertar(dNumVinculacion, dDiasActivoPE, "R", FechaRetiro, FechaRetiro, FechaRetiro, FechaRetiro, "D",
                                DBNull.Value, DBNull.Value, DBNull.Value, DateTime.Now, DBNull.Value, Motor.Certificado.Usuario, "N", DBNull.Value);
                            foreach (LiquidacionDs.VacacionesAplazadasDerRow dt in bdLiq.TablaVacacionesAplazadasDer)
                            {
                                vacAnt.InsertarDet(dNumVinculacion, dDiasActivoPE, dt.Periodo, "D", FechaRetiro, FechaRetiro, dt.Dias);
                                switch (sTipoDiaCompensa)
                                {
                                    // This chaining continues from the dtFecha left by the
                                    // pending-vacation loop. Here the days are cast to int, so the
                                    // fraction is dropped instead of rounded up, and no rounding
                                    // setting is applied.
                                    case "H":
                                        using (UtilHGBD utilHGBD = new UtilHGBD(Motor))
                                        {
                                            dtFechaActivo = utilHGBD.SumaDiasHabiles(iCodCalendario, dtFecha, (int)dt.Dias);
                                            dDiasFestVnPD += Fecha.DiferenciaDias(dtFecha, dtFechaActivo);
                                            dtFecha = utilHGBD.FechaHabilSiguiente(iCodCalendario, dtFechaActivo);
                                        }
                                        break;
                                    case "C":
                                        dDiasFestVnPD += (int)dt.Dias;
                                        break;
                                    // Same proportional rule as for pending periods, but the share
                                    // is always truncated, whatever the rounding setting.
                                    case "F":
                                        dDiaFijos = bdLiq.ObtenerDiasFijosCompensacion(drVinculacion.CodVacacionesMetodo);
                                        bdLiq.VacacionesDiasDerecho(drVinculacion.CodVacacionesMetodo, 1, ref oPeriodoCorto, ref oVacorPeriodo);
                                        if ((decimal)oPeriodoCorto == dt.Dias)
                                        {
                                            dDiasFestVnPD += dDiaFijos;
                                            break;
                                        }
                                        dDiasAux = (dt.Dias * dDiaFijos) / (decimal)oPeriodoCorto;
                                        dDiasFestVnPD += decimal.Truncate(dDiasAux);
                                        break;
                                }
                            }
                        }
                        // The 31st and February 29th counts only apply to the working-day method,
                        // because only that branch produces a real end date in dtFechaActivo.
                        if (sTipoDiaCompensa == "H")
                        {
                            /// Se cuentan fechas 31 y 29 de febrero
                            DateTime dt = new DateTime(FechaRetiro.Year, FechaRetiro.Month, DateTime.DaysInMonth(FechaRetiro.Year, FechaRetiro.Month));
                            // The loop visits the last day of each month, starting from the
                            // retirement month, while it is on or before the vacation end. For
                            // example, retiring in January with vacation ending in mid-March
                            // visits January 31 and the last day of February, which counts as a
                            // 29th in a leap year; March 31 is past the end and stops the loop.
                            while (dt <= dtFechaActivo)
                            {
                                if (dt.Day == 31)
                                    dDiasTotal += 1;
                                if (dt.Month == 2 && dt.Day == 29)
                                    dDiasFebrero += 1;
                                // The next month-end is rebuilt from the month and year after the
                                // current date, so each step lands on the last day of the month
                                // that follows.
                                dt = new DateTime(dt.AddMonths(1).Year, dt.AddMonths(1).Month, DateTime.DaysInMonth(dt.AddMonths(1).Year, dt.AddMonths(1).Month));
                            }
                        }
                        // The retirement date is compared with the start of the current frequency
                        // period. Either way the same three novelties are written.
                        if (FechaRetiro >= dtFechaIniFrec)
                        {
                            // Each novelty gets its own sequence from SecuenciaNovOcasional,
                            // requested for its concept right before it is inserted.
                            sCodNovAVT = CS_VNPD;
                            dSecAVT = SecuenciaNovOcasional(sCodNovAVT);
                            novOcasional.Insertar(dNumVinculacion, sCodNovAVT, "VN", FechaLiqNovOcasional, FechaRetiro, "R", iPeriodoCorto,
                                3, dDiasHabilesPEAct, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND",
                               dSecAVT, DBNull.Value, "N", null, null);
                            sCodNovAVT = CS_VNPT;
                            dSecAVT = SecuenciaNovOcasional(sCodNovAVT);
                            novOcasional.Insertar(dNumVinculacion, sCodNovAVT, "VN", FechaLiqNovOcasional, FechaRetiro, "R", iPeriodoCorto,
                                3, dDiasHabilesPEAct, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND",
                                dSecAVT, DBNull.Value, "N", null, null);
                            // VACLD carries the total compensated days gathered from both loops,
                            // while the two previous novelties carry the period count.
                            sCodNovAVT = "VACLD";
                            dSecAVT = SecuenciaNovOcasional(sCodNovAVT);
                            novOcasional.Insertar(dNumVinculacion, sCodNovAVT, "VN", FechaLiqNovOcasional, FechaRetiro, "R", dDiasFestVnPD,
                                3, dDiasHabilesPEAct, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND",
                               dSecAVT, DBNull.Value, "N", null, null);
                        }
                        else
                        {
                            sCodNovAVT = CS_VNPD;
                            dSecAVT = SecuenciaNovOcasional(sCodNovAVT);
                            novOcasional.Insertar(dNumVinculacion, sCodNovAVT, "VN", FechaLiqNovOcasional, FechaRetiro, "R", iPeriodoCorto,
                               3, dDiasHabilesPEAct, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND",
                                dSecAVT, DBNull.Value, "N", null, null);
                            sCodNovAVT = CS_VNPT;
                            dSecAVT = SecuenciaNovOcasional(sCodNovAVT);
                            novOcasional.Insertar(dNumVinculacion, sCodNovAVT, "VN", FechaLiqNovOcasional, FechaRetiro, "R", iPeriodoCorto,
                                3, dDiasHabilesPEAct, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND",
                                dSecAVT, DBNull.Value, "N", null, null);
                            sCodNovAVT = "VACLD";
                            dSecAVT = SecuenciaNovOcasional(sCodNovAVT);
                            novOcasional.Insertar(dNumVinculacion, sCodNovAVT, "VN", FechaLiqNovOcasional, FechaRetiro, "R", dDiasFestVnPD,
                                3, dDiasHabilesPEAct, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND",
                                dSecAVT, DBNull.Value, "N", null, null);
                        }
                        // VAXLD and VAFLD are only written when the "H" month-end loop found at
                        // least one 31st or February 29th.
                        if (dDiasTotal > 0)
                        {
                            dSecAVT = SecuenciaNovOcasional("VAXLD");
                            novOcasional.Insertar(dNumVinculacion, "VAXLD", "VN", FechaLiqNovOcasional, FechaRetiro, "R", dDiasTotal,
                               3, dDiasHabilesPEAct, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND",
                               dSecAVT, DBNull.Value, "N", null, null);
                        }
                        if (dDiasFebrero > 0)
                        {
                            dSecAVT = SecuenciaNovOcasional("VAFLD");
                            novOcasional.Insertar(dNumVinculacion, "VAFLD", "VN", FechaLiqNovOcasional, FechaRetiro, "R", dDiasFebrero,
                                3, dDiasHabilesPEAct, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND",
                                dSecAVT, DBNull.Value, "N", null, null);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Genera la secuencia de novedad periódica de la vinculación para el concepto indicado
        /// </summary>
        private decimal SecuenciaNovPeriodica(string CodConcepto)
        {
            // The sequence is scoped to the current link (dNumVinculacion) within NovPeriodica_TCL
            // and filtered to the given concept. The concept is passed through Motor.Sql.Cadena to
            // build the filter.
            return Motor.SecuenciaCodigo("NovPeriodica_TCL", "NumVinculacion", "SecuenciaNovPeriodica", dNumVinculacion,
                "CodConcepto = " + Motor.Sql.Cadena(CodConcepto));
        }

        /// <summary>
        /// Evaluates the formulation of one concept group for the current link detail and saves the
        /// non-zero results and the charge and assignment percentages into the partial fields. It
        /// reads drVinculacionDet and the link symbols, so those must already be loaded.
        /// </summary>
        private void LiquidarVincParcial(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin, string CodConceptoGrupo)
        {
            // Clearing the concept and token first means an error raised during setup is not
            // tagged with a concept from an earlier evaluation.
            sCodConcepto = "";
            sToken = "";
            IniciarLiquidarFraccion(false);
            dCodEsquema = drVinculacionDet.CodEsquema;
            bdLiq.CodEsquema = drVinculacionDet.CodEsquema;
            CargarSimbolosVinculacion();
            // The order matters: the schema has to be set before the formulation loads, and
            // novelties and variables (as of FechaFin) have to be loaded before the formulas are
            // evaluated.
            CargarFormulacion(dCodEsquema, CodConceptoGrupo);
            CargarNovedades();
            CargarVariables(FechaFin);
            EvaluarFormulas();
            sCodConcepto = "";
            // The partial table is emptied before copying so results from an earlier call do not
            // pile up with this one.
            bdLiq.TablaLiqParcial.Rows.Clear();
            CopiarLiqParcial();
            CargarPorcentajeEncargo();
            CargarPorcentajeCargo();
            // The percentages just loaded are kept in the partial fields, separate from dPorcCargo
            // and dPorcEncargo, which a later load may overwrite.
            dPorcCargoParcial = dPorcCargo;
            dPorcEncargoParcial = dPorcEncargo;
        }

        /// <summary>
        /// Works the same way as SecuenciaNovPeriodica, but against NovOcasional_TCL and
        /// SecuenciaNovOcasional. It is called once per occasional novelty inserted above.
        /// </summary>
        private decimal SecuenciaNovOcasional(string CodConcepto)
        {
            return Motor.SecuenciaCodigo("NovOcasional_TCL", "NumVinculacion", "SecuenciaNovOcasional", dNumVinculacion,
                "CodConcepto = " + Motor.Sql.Cadena(CodConcepto));
        }

        /// <summary>
        /// Copies every evaluated formula with a non-zero value into bdLiq.TablaLiqParcial as a
        /// concept and value pair. Zero results are left out.
        /// </summary>
        private void CopiarLiqParcial()
        {
            int i;
            FormulaLiqDs.FormulacionRow drF;
            FormulaLiqDs.LiqParcialDataTable dtLP = bdLiq.TablaLiqParcial;
            for (i = 0; i < dtFormulas.Rows.Count; i++)
            {
                drF = dtFormulas[i];
                if (drF.Valor != decimal.Zero)
                    dtLP.AddLiqParcialRow(drF.CodConcepto, drF.Valor);
            }
        }

        #region Liquidar Costeo
        /// <summary>
        /// Runs a costing liquidation for one position and grade as of dtFechaCorte. Results and
        /// messages are stored with employee code zero, which marks them as position-level rather
        /// than per employee.
        /// </summary>
        private void LiquidarCargo(string CodCargo, string Grado)
        {
            InstanciarObjetos();
            sCodConcepto = "";
            sToken = "";
            try
            {
                // The audit trail records the cutoff date, position and grade before any data is
                // changed.
                string sParam = string.Format("LiquidarCargo FechaLiq={0} CodCargo={1} Grado={2}",
                dtFechaCorte, CodCargo, Grado);
                Motor.Auditoria.Pista("CL", "LiquidarCargo", "E", sParam);
                InstanciarObjetos();
                bdLiq.CodEmpleado = decimal.Zero;
                IniciarLiquidarFraccion();
                // Earlier costing results and messages for this position and grade are deleted
                // first, so rerunning a position replaces its results instead of duplicating them.
                bdLiq.EliminarCosteoLiquidacion(sCodCosteoProceso, decimal.Zero, CodCargo, Grado);
                bdLiq.EliminarCosteoMensaje(decimal.Zero, CodCargo, Grado);
                CargarSimbolosCargo(CodCargo, Grado, dtFechaCorte);
                CargarFormulacion(sCodConceptoGrupo);
                CargarVariables(dtFechaCorte);
                EvaluarFormulas();
                sCodConcepto = "";
                // The concept is cleared before saving, so an error during the save is logged with
                // an empty concept.
                GuardarCosteoLiquidacion(decimal.Zero, CodCargo, Grado);
            }
            catch (Exception Ex)
            {
                // Failures are kept per position: the error count goes up and a message is stored,
                // and the exception does not reach LiquidarCosteo, so the run continues with the
                // next position.
                UtilHG.EventoCatch(Ex);
                iErrorLiq++;
                // The message starts with the concept and token being evaluated when the error
                // happened, in brackets, followed by the full exception text. iSecMensaje is
                // incremented after use, so each message gets a distinct sequence.
                bdLiq.InsertarCosteoMensaje(decimal.Zero, CodCargo, Grado, iSecMensaje++, string.Format("[{0}][{1}]{2}",
                    sCodConcepto, sToken, Ex.ToString()));
            }
        }
        #endregion
        #region Iniciar Liquidacion
        /// <summary>
        /// Stores the run options in fields that LiquidarVinculaciones and LiquidarRetroActivos
        /// read later. It needs the "Liquidar" permission and marks the existing status record
        /// CodProceso as configured.
        /// </summary>
        public void IniciarLiquidarProceso(long CodProceso, string Opcion, string Lista, string CodNomina, int CodProcesoLiquidacionDet, int IniciarEn, bool Erroneos)
        {
            Motor.Seguridad.Permiso("Liquidar", "E");
            sProcOpcion = Opcion;
            sProcLista = Lista;
            sCodNomina = CodNomina;
            iIniciarEn = IniciarEn;
            bErroneos = Erroneos;
            iCodProcesoLiquidacionDet = CodProcesoLiquidacionDet;
            prcProcesoEstado = new ProcesoEstadoPrc(Motor);
            lCodProcesoEstado = CodProceso;
            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Proceso configurado", 0, false);
        }

        /// <summary>
        /// Creates a new status record for the costing run and returns its code. Commas in the list
        /// become spaces in the record's description.
        /// </summary>
        public long IniciarCosteoProceso(string CodCosteoProceso, string Opcion, string Lista)
        {
            Motor.Seguridad.Permiso("CosteoLiquidar", "E");
            sProcOpcion = Opcion;
            sProcLista = Lista;
            sCodCosteoProceso = CodCosteoProceso;
            prcProcesoEstado = new ProcesoEstadoPrc(Motor);
            lCodProcesoEstado = prcProcesoEstado.Nuevo(string.Format("Costeo Liquidacion={0} {1}={2}",
                CodCosteoProceso, Opcion, Lista.Replace(",", " ")), "CL");
            return lCodProcesoEstado;
        }

        /// <summary>
        /// Same as the overload above, but it reuses an existing status record instead of creating
        /// one and marks it as configured.
        /// </summary>
        public void IniciarCosteoProceso(long CodProceso, string CodCosteoProceso, string Opcion, string Lista)
        {
            Motor.Seguridad.Permiso("CosteoLiquidar", "E");
            sProcOpcion = Opcion;
            sProcLista = Lista;
            sCodCosteoProceso = CodCosteoProceso;
            prcProcesoEstado = new ProcesoEstadoPrc(Motor);
            lCodProcesoEstado = CodProceso;
            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Proceso configurado", 0, false);
        }

        #endregion
        #region Liquidar Costeo
        /// <summary>
        /// The argument is ignored. The single object parameter lets this run where a one-object
        /// callback is expected.
        /// </summary>
        public void LiquidarCosteo(object o)
        {
            LiquidarCosteo();
        }
        /// <summary>
        /// Liquidates every position returned by the configured option and list. It needs a prior
        /// IniciarCosteoProceso call, because prcProcesoEstado and the option fields come from
        /// there.
        /// </summary>
        public void LiquidarCosteo()
        {
            string sEstado = "";
            string sValor = "";
            // Counters and the cancel flag are reset, so every run starts with no errors and not
            // cancelled.
            iErrorLiq = 0;
            dCodEsquema = -1;
            bCancelarProceso = false;
            try
            {
                Motor.Seguridad.Permiso("CosteoLiquidar", "E");
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Cargando datos proceso", 0, false);
                string sCodCargo, sGrado;
                int iReg, i;
                LiquidacionDs.CargoListaDataTable dtCargoLista;
                LiquidacionDs.CargoListaRow drCargoLista;
               string sCodConceptoGrupoAux = sCodConceptoGrupo;
                // Loads the cutoff date, status, concept group, default grade and multiplier of
                // the costing process. The group goes through a local variable and is copied back
                // afterwards.
                bdLiq.DatosCosteoProceso(sCodCosteoProceso, ref dtFechaCorte, ref sEstado, ref sCodConceptoGrupoAux, ref sValor, ref dMultiplicador);
                sCodConceptoGrupo = sCodConceptoGrupoAux;
                // Only a costing process in status "P" is liquidated. Any other status ends the
                // run with an "E" status and a message naming the status.
                if (sEstado != "P")
                {
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", "No se puede liquidar un proceso en estado " + sEstado, 0, false);
                    return;
                }
                bdLiq.CargarCargoLista(sProcOpcion, sProcLista);
                dtCargoLista = bdLiq.TablaCargoLista;
                iReg = dtCargoLista.Rows.Count;
                for (i = 0; i < iReg; i++)
                {
                    if (bCancelarProceso)
                    {
                        break;
                    }
                    drCargoLista = (LiquidacionDs.CargoListaRow)dtCargoLista.Rows[i];
                    sCodCargo = drCargoLista.CodCargo;
                    // Positions without a grade use the default value returned by
                    // DatosCosteoProceso.
                    if (drCargoLista.IsGradoNull())
                        sGrado = sValor;
                    else
                        sGrado = drCargoLista.Grado;
                    LiquidarCargo(sCodCargo, sGrado);
                    // Progress is a whole percentage; for example, the 3rd of 8 positions gives 3
                    // × 100 / 8 = 37. The message also shows the running error count.
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", string.Format("Liquidado cargo {0} Grado {1}({2} de {3}). Errores={4}",
                        sCodCargo, sGrado, i + 1, iReg, iErrorLiq), (i + 1) * 100 / iReg, false);
                }
                // A cancelled run ends with status "T" at 0%, and a finished one with "T" at 100%.
                if (bCancelarProceso)
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Proceso Cancelado", 0, false);
                else
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Terminado", 100, false);
            }
            catch (Exception Ex) { prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", Ex.Message, 0, false); }
        }
        #endregion
        #region Liquidar
        /// <summary>
        /// The true flag makes any call to this method a compile error. It dispatches on the
        /// process type read from the liquidation process data.
        /// </summary>
        [Obsolete("No usar, fue reemplazado por EvbeLio.CL.Proceso.LiquidadorPrc.Liquidar", true)]
        public void Liquidar()
        {
            iErrorLiq = 0;
            bCancelarProceso = false;
            try
            {
                Motor.Seguridad.Permiso("Liquidar", "E");
                // Both settings are read with defaults: priority "1", and formula state true
                // unless the setting is exactly "N".
                dPrioridadDescuentoError = decimal.Parse(Motor.LeerConfiguracion((int)enumConfiguraCL.PrioridadesConceptos, "1"));
                string sEstado = "";
                int iTipoCalendario = 0;
                Object oCodNomina = null;
                oFechaCorte = null;
                oCodConceptoGrupo = null;
                bEstadoPorFormula = Motor.LeerConfiguracion((int)enumConfiguraCL.ConIgualEstadoVigente, "N") == "N" ? false : true;
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Cargando datos proceso", 0, false);
                Object oFecha = oFechaCorte;
                Object oGrupo = oCodConceptoGrupo;
                // The cutoff date and concept group start as null and are passed by reference
                // through locals, then stored back into the fields the liquidation methods read.
                bdLiq.DatosProcesoLiquidacion(sCodNomina, iCodProcesoLiquidacionDet, ref sEstado, ref iTipoCalendario,
                    ref oCodNomina, ref oFecha, ref oGrupo);
                oFechaCorte = oFecha;
                oCodConceptoGrupo = oGrupo;
                // The payroll code returned here is kept as the frequency code that
                // LiquidarVinculaciones uses in the frequency case.
                oCodFrecuencia = oCodNomina;
                if (sEstado != "P")
                {
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", "No se puede liquidar un proceso de liquidacion en estado " + sEstado, 0, false);
                    return;
                }
                // The calendar type chooses the path: vacation, interest-on-vacation and
                // retroactive periods go to retroactive liquidation, multi-period goes to its own
                // method, and everything else goes to link-by-link liquidation.
                iCodProceso = (enumProcesoL)iTipoCalendario;
                if (iCodProceso == enumProcesoL.PeriodoVacaciones || iCodProceso == enumProcesoL.PeriodoIntVacaciones || iCodProceso == enumProcesoL.PeriodoRetroactivo)
                    LiquidarRetroActivos();
                else if (iCodProceso == enumProcesoL.MultiPeriodoVinculaciones)
                    LiqMultiPeriodoVinculaciones();
                else
                    LiquidarVinculaciones();
            }
            catch (Exception Ex) { prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", Ex.Message, 0, false); }
        }

        /// <summary>
        /// Liquidates each link in the loaded list, starting at the 1-based position iIniciarEn,
        /// with the dates and list loader chosen by iCodProceso.
        /// </summary>
        public void LiquidarVinculaciones()
        {
            int iCantVinc = 0;
            // Each flag is true only when its setting is exactly "S". The concepts to exclude are
            // only loaded when exclusion is on.
            EsFiltroFechaLiq = Motor.LeerConfiguracion((int)enumConfiguraCL.LiqPorFechasFrecuencia, "N").Equals("S");
            bdLiq.EsFiltroFechaLiq = EsFiltroFechaLiq;
            EsLimiteNoDeducibleARecalc = Motor.LeerConfiguracion((int)enumConfiguraCL.EsLimiteNoDeducibleARecalculo, "N").Equals("S");
            EsExcluirIngresos = Motor.LeerConfiguracion((int)enumConfiguraCL.EsExcluirIngresos, "N").Equals("S");
            bdLiq.EsLimNDRecalc = EsLimiteNoDeducibleARecalc;
            if (EsExcluirIngresos)
                ConceptosExcluir = bdLiq.CargarConceptoaExcluirIng("CONCEPTEXING");

            liquidacionInsolvencia = Motor.LeerConfiguracion((int)enumConfiguraCL.LiquidacionNegocioAnexosDetallado, "N");
            codConceptoInsolvencia = Motor.LeerConfiguracion((int)enumConfiguraCL.CodConceptoEsDeudaMalClientePago, "ND");
            // The insolvency exception collection is split on commas into separate concept codes.
            using (UtilHGPrc utilHGPrc = new UtilHGPrc(Motor))
            {
                string Coleccion = utilHGPrc.CargarColeccion("INSOEXCEPCION");
                conceptosExcentosInsolvencia = Coleccion.Split(',');
            }

            try
            {
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Cargando vinculaciones a liquidar", 0, false);
                // For a frequency run the period comes from the frequency data. Any other process
                // uses its cutoff date as both the start and the end.
                if (iCodProceso == enumProcesoL.Frecuencia)
                {
                    iCodProcedencia = enumProcedenciaL.Liquidacion;
                    DateTime dtFechaIniAux = dtFechaIniFrec, dtFechaFinAux = dtFechaFinFrec;
                    bdLiq.DatosFrecuencia((decimal)oCodFrecuencia, ref dtFechaIniAux, ref dtFechaFinAux);
                    // In simulation the period moves to the month after the frequency start and
                    // ends on that month's last day. For example, a start of March 1 gives April 1
                    // to April 30.
                    if (EsProcesoSimulacion)
                    {
                        dtFechaIniFrec = dtFechaIniAux.AddMonths(1);
                        dtFechaFinFrec = new DateTime(dtFechaIniFrec.Year, dtFechaIniFrec.Month, 1).AddMonths(1).AddDays(-1);
                    }
                    else
                    {
                        dtFechaIniFrec = dtFechaIniAux;
                        dtFechaFinFrec = dtFechaFinAux;
                    }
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
                    // Prestational-period runs widen the start to January 1 of the end date's
                    // year.
                    case enumProcesoL.PeriodoPrestacional:
                        dtFechaIniFrec = new DateTime(dtFechaFinFrec.Year, 1, 1);
                        bdLiq.CargarVinculacionLista(dtFechaIniFrec, dtFechaFinFrec, sProcOpcion, sProcLista, bErroneos, (int)iCodProceso, sCodNomina);
                        break;
                    case enumProcesoL.Vacaciones:
                        bdLiq.CargarVinculacionListaActivos((DateTime)oFechaCorte, sProcOpcion, sProcLista, bErroneos, (int)iCodProceso, sCodNomina);
                        break;
                    case enumProcesoL.Primas:
                        bdLiq.CargarVinculacionLista((DateTime)oFechaCorte, sProcOpcion, sProcLista, bErroneos, (int)iCodProceso, sCodNomina, LiquidaInteresesCesantias);
                        break;
                    case enumProcesoL.Frecuencia:
                        // The employee range is only applied when both bounds are positive.
                        // Otherwise the list covers all matching links.
                        if (_codEmpleadoIni > 0 && _codEmpleadoFin > 0)
                            bdLiq.CargarVinculacionLista(sProcOpcion, sProcLista, bErroneos, (int)iCodProceso, (decimal)oCodFrecuencia, sCodNomina, _codEmpleadoIni, _codEmpleadoFin, EsProcesoSimulacion, dtFechaIniFrec, dtFechaFinFrec);
                        else
                            bdLiq.CargarVinculacionLista(sProcOpcion, sProcLista, bErroneos, (int)iCodProceso, (decimal)oCodFrecuencia, sCodNomina, EsProcesoSimulacion, dtFechaIniFrec, dtFechaFinFrec);
                        break;
                    case enumProcesoL.VinculacionDefinitivaDesligada:
                        bdLiq.CargarVinculacionLiqDefDesligadaLista((DateTime)oFechaCorte, dtFechaIniLiq, sProcOpcion, sProcLista, bErroneos, (int)iCodProceso, sCodNomina, EsProcesoSimulacion);
                        break;
                    default:
                        bdLiq.CargarVinculacionLista(sProcOpcion, sProcLista, bErroneos, (int)iCodProceso, sCodNomina);
                        break;
                }
                iCantVinc = bdLiq.TablaVinculacionLista.Rows.Count;
                LiquidacionDs.VinculacionListaDataTable dtVinculacionLista = bdLiq.TablaVinculacionLista;
                CargarInformacionGeneralPensionados();
                // Liquidation controls are not loaded for simulation runs.
                if (!EsProcesoSimulacion)
                    CargarControlesLiquidacion();
                int i;
                LiquidacionDs.VinculacionListaRow drVinculacionLista;
                // The loop starts at iIniciarEn - 1, so IniciarEn = 1 starts from the first link
                // and a larger value resumes further down the list.
                for (i = iIniciarEn - 1; i < iCantVinc; i++)
                {
                    if (bCancelarProceso)
                    {
                        break;
                    }
                    drVinculacionLista = (LiquidacionDs.VinculacionListaRow)dtVinculacionLista.Rows[i];
                    using (NovPeriodicaBD bdNovP = new NovPeriodicaBD(Motor))
                    {
                        // The insolvency flag is worked out again for each link, from the
                        // insolvency concept's novelty as of the period end, before that link is
                        // liquidated.
                        EsInsolvente = bdNovP.ExisteNovedad(drVinculacionLista.NumVinculacion, codConceptoInsolvencia, dtFechaFinFrec);
                    }
                    LiquidarVinculacion(drVinculacionLista.NumVinculacion, sCodNomina);
                    // Progress uses the position in the whole list, so a resumed run starts above
                    // 0%. The loop never runs for an empty list, so no division by zero happens.
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", string.Format("Liquidada vinculacion {0}({1} de {2}). Errores={3}",
                        drVinculacionLista.NumVinculacion, i + 1, iCantVinc, iErrorLiq), (i + 1) * 100 / iCantVinc, false);
                }
                if (bCancelarProceso)
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Proceso Cancelado", 0, false);
                else
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Terminado", 100, false);
            }
            catch (Exception Ex)
            {
                UtilHG.EventoCatch(Ex);
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", Ex.ToString(), 0, false);
            }
        }
        /// <summary>
        /// Liquidates retroactive differences for each link in the list, using each row's own start
        /// and end dates. Both frequency dates are set to the cutoff date.
        /// </summary>
        public void LiquidarRetroActivos()
        {
            int iCantVinc = 0;
            // -1 leaves the previous-link marker empty before the first link is processed.
            dNumVincAnt = -1;
            try
            {
                sCodConceptoBasePorcentaje = Motor.LeerConfiguracion((int)enumConfiguraCL.LiquidarRetroActivoBasePorcentajes, "");
                bdLiq.CargarRetroActivoLista(sProcOpcion, sProcLista, (DateTime)oFechaCorte, bErroneos, (int)iCodProceso, sCodNomina);
                dtFechaIniFrec = (DateTime)oFechaCorte;
                dtFechaFinFrec = (DateTime)oFechaCorte;
                iCantVinc = bdLiq.TablaRetroActivoLista.Rows.Count;
                // The position matrix for the cutoff date is only loaded when there is at least
                // one link to process.
                if (iCantVinc > 0)
                    dtCargoMatriz = bdLiq.ObtenerCargoMatriz(dtFechaIniFrec);
                LiquidacionDs.RetroActivoListaDataTable dtVinculacionLista = bdLiq.TablaRetroActivoLista;
                iCodProcedencia = enumProcedenciaL.PeriodoRetroactivo;
                sCodConceptoGrupo = sCodConceptoGrupo;
                // The retroactive difference limit is read from configuration, defaulting to 1.
                dLimiteDiferenciaRetroactivo = decimal.Parse(Motor.LeerConfiguracion((int)enumConfiguraCL.LiquidarDiferenciaConcepto, "1"));
                int i;
                LiquidacionDs.RetroActivoListaRow drVinculacionLista;
                for (i = iIniciarEn - 1; i < iCantVinc; i++)
                {
                    if (bCancelarProceso)
                    {
                        break;
                    }
                    drVinculacionLista = (LiquidacionDs.RetroActivoListaRow)dtVinculacionLista.Rows[i];
                    // Each row carries its own retroactive range, passed through to
                    // LiquidarRetroActivo together with the link number.
                    LiquidarRetroActivo(drVinculacionLista.NumVinculacion, drVinculacionLista.FechaIni, drVinculacionLista.FechaFin);
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", string.Format("Liquidado retroactivo {0}({1} de {2}). Errores={3}",
                        drVinculacionLista.NumVinculacion, i + 1, iCantVinc, iErrorLiq), (i + 1) * 100 / iCantVinc, false);
                }
                if (bCancelarProceso)
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Proceso Cancelado", 0, false);
                else
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Terminado", 100, false);
            }
            catch (Exception Ex) { UtilHG.EventoCatch(Ex); prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", Ex.ToString(), 0, false); }
        }
        #endregion
    }
}
