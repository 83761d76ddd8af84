/*
 * Works out payroll settlements for employee links (vinculaciones) and for job positions. At
 * retirement it turns pending and deferred vacation days into compensated days and records them as
 * occasional novelties. It also evaluates formulas for partial settlements and position costing,
 * and drives whole batch runs. A batch needs a fixed order: an IniciarLiquidarProceso or
 * IniciarCosteoProceso overload first stores the option, list and process fields and creates or
 * adopts a state record, and only then can Liquidar or LiquidarCosteo read those fields, load the
 * list and walk it row by row. Progress, cancellation and end state are reported through
 * prcProcesoEstado under lCodProcesoEstado, and bCancelarProceso is checked before each row.
 */
using System;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.Modelo;

namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Clase para evaluar las liquidaciones de salarios utilizando nuevo motor de calculo.
    /// </summary>
    public partial class EvaluadorPrc: BasePrc
    {
        #region Vacaciones
        /// <summary>
        /// Inserta las vacaciones tomadas del empleado.
        /// </summary>
        /// <param name="FechaRetiro">Fecha de retiro del empleado como limite de vacaciones</param>
        public void InsertarVacacionesTomadasPendientes(DateTime FechaRetiro, DateTime FechaLiqNovOcasional)
        {
            // Tot counts the pending rows whose Periodo is not 999, and it is the quantity written
            // for both the CS_VNPD and CS_VNPT novelties.
            int iCodCalendario, Tot = 0;
            
            decimal dSecuencia;
            decimal dDiasVacPendientes;
            // Running total of compensated days, built first from the pending rows and then from
            // the deferred rows, using whichever compensation method MetodoCompensacionRetiro
            // returns.
            decimal dTotalVacacionesAcumuladas = 0;
            // dAplazados29 and dAplazados31 are filled only under method "H", by walking the month
            // ends between the retirement month and the last compensated date.
            decimal dAplazados29 = 0;
            decimal dAplazados31 = 0;
            decimal dMax_DiasFijos = 0;
            decimal dCausadoYNoPagar = 0;
            DateTime dtFechaVacInicial;
            // Only the "H" branches move dtFechaFinal; the month-end walk reads it as the end of
            // the last compensated block.
            DateTime dtFechaFinal = DateTime.Now;
            DateTime dtFechaIniDerecho = DateTime.Now;
            DateTime dtFechaFinDerecho = DateTime.Now;

            // VacacionesDiasDerecho fills oDias and oDiasHabiles by ref under method "F"; oDias is
            // then unboxed with a decimal cast, so it has to come back as a boxed decimal.
            object oDias = null;
            object oDiasHabiles = null;

            string sCodVacacionesMetodo = "";

            bool bPagaSabado = false;

            decimal dNumVacacionesAplazadas = 0;

            dNumVacacionesAplazadas = bdLiq.VacacionesUltimoPerido(dNumVinculacion);

            //29 y 31
            decimal dVac_VacPendientes = 999;
            decimal dVac_VacDerecho = 998;

            decimal dDiferenciaBasicoCausado = 0;

            if (dNumVacacionesAplazadas != 0)
            {
                dtFechaIniDerecho = bdLiq.ObtenerFechaIniVacDerecho(dNumVacacionesAplazadas);
                dtFechaFinDerecho = bdLiq.ObtenerFechaFinVacDerecho(dNumVacacionesAplazadas);
            }
            else
            {
                dtFechaIniDerecho = drVinculacion.FechaIngresoEmpresa;
                dtFechaFinDerecho = FechaRetiro;
            }

            // Both data objects share Motor and are disposed when the block ends, including when
            // an insert throws.
            using (VacacionesTomadas2BD vacBD = new VacacionesTomadas2BD(Motor))
            using (NovOcasionalBD bdNovOcasional = new NovOcasionalBD(Motor))
            {
                // Nothing at all is written unless at least one pending row exists, so deferred
                // rows on their own produce no output.
                bdLiq.CargarVacacionesPendientes();
                if (bdLiq.TablaVacacionesPendientes.Rows.Count > 0)
                {
                     // The header uses FechaRetiro for all four dates and the current user from
                     // Motor.Certificado, and the details inserted below are attached to the same
                     // vinculacion and dVac_VacPendientes.
                     vacBD.Insertar(dNumVinculacion, dVac_VacPendientes, "R",
                            FechaRetiro, FechaRetiro, FechaRetiro, FechaRetiro,
                            "D", DBNull.Value, DBNull.Value, DBNull.Value, DateTime.Now, DBNull.Value, Motor.Certificado.Usuario, "N", null);

                    if (dCausadoYNoPagar != 0)
                    {
                        dSecuencia = SecuenciaNovOcasional("DPRVA");
                        bdNovOcasional.Insertar(dNumVinculacion,
                            "DPRVA", "VN",
                            FechaLiqNovOcasional, FechaRetiro,
                            "R", dCausadoYNoPagar, 3, dVac_VacPendientes, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND", dSecuencia, DBNull.Value, "N", null, null);
                    }
                    // Start of the first compensated block; under "H" each row begins on the
                    // business day after the previous row ended, so the blocks are laid end to end
                    // from the retirement date.
                    dtFechaVacInicial = FechaRetiro;

                    // The calendar and the compensation method are read once here because every
                    // pending and deferred row needs them.
                    iCodCalendario = (int)bdLiq.CodCalendarioVinculacion();
                    sCodVacacionesMetodo = bdLiq.MetodoCompensacionRetiro(drVinculacion.CodVacacionesMetodo);
                    foreach (LiquidacionDs.VacacionesPendientesRow rVacPendientes in bdLiq.TablaVacacionesPendientes)
                    {
                        if (rVacPendientes.Periodo != 999)
                            Tot++;

                        // Each pending row gets a detail with its period and raw days whatever the
                        // method is; a method other than "H", "C" or "F" adds nothing to the
                        // total.
                        vacBD.InsertarDet(dNumVinculacion, dVac_VacPendientes, rVacPendientes.Periodo,
                            "D", FechaRetiro, FechaRetiro, rVacPendientes.Dias);

                        switch (sCodVacacionesMetodo)
                        {
                            // "H" turns the days into business days (2.5 pending days become 3)
                            // and adds the day difference that Fecha.DiferenciaDias returns for
                            // the span they cover. With dDecRedondeo set, that difference is
                            // rounded to that many decimals, and int.Parse needs the decimal's
                            // text to be a whole number.
                            case "H":
                                using (UtilHGBD bdUtil = new UtilHGBD(Motor))
                                {
                                    dtFechaFinal = bdUtil.SumaDiasHabiles(iCodCalendario, dtFechaVacInicial, (int)decimal.Ceiling(rVacPendientes.Dias));
                                    if (dDecRedondeo != 0)
                                    {
                                        dTotalVacacionesAcumuladas = dTotalVacacionesAcumuladas += decimal.Round((decimal)Fecha.DiferenciaDias(dtFechaVacInicial, dtFechaFinal), int.Parse(dDecRedondeo.ToString()));
                                    }
                                    else
                                    {
                                        dTotalVacacionesAcumuladas = dTotalVacacionesAcumuladas += (decimal)Fecha.DiferenciaDias(dtFechaVacInicial, dtFechaFinal);
                                    }
                                    // The next row starts on the business day after this block
                                    // ends, which is how consecutive rows chain.
                                    dtFechaVacInicial = bdUtil.FechaHabilSiguiente(iCodCalendario, dtFechaFinal);
                                }

                                break;
                            // "C" takes the days as they are: rounded to dDecRedondeo decimals
                            // when set, otherwise the int cast drops the fraction, so 7.6 adds 7.
                            case "C":
                                if (dDecRedondeo != 0)
                                {
                                    dTotalVacacionesAcumuladas = dTotalVacacionesAcumuladas + decimal.Round(rVacPendientes.Dias, int.Parse(dDecRedondeo.ToString()));
                                }
                                else
                                {
                                    dTotalVacacionesAcumuladas = dTotalVacacionesAcumuladas + (int)rVacPendientes.Dias;
                                }
                                break;
                            // "F" scales the days to a fixed maximum. If the row equals the full
                            // entitlement oDias, the whole maximum is added; otherwise Dias times
                            // the maximum divided by oDias, so 7.5 days with oDias 15 and a
                            // maximum of 30 adds 15. An oDias of zero throws DivideByZeroException
                            // when Dias differs.
                            case "F":
                                dMax_DiasFijos = bdLiq.ObtenerDiasFijosCompensacion(drVinculacion.CodVacacionesMetodo);
                                bdLiq.VacacionesDiasDerecho(drVinculacion.CodVacacionesMetodo, 1, ref oDias, ref oDiasHabiles);
                                if ((decimal)oDias == rVacPendientes.Dias)
                                {
                                    dTotalVacacionesAcumuladas += dMax_DiasFijos;
                                }
                                else
                                {
                                    dDiasVacPendientes = (rVacPendientes.Dias * dMax_DiasFijos) / (decimal)oDias;
                                    if (dDecRedondeo != 0)
                                    {
                                        dTotalVacacionesAcumuladas += decimal.Round(dDiasVacPendientes, int.Parse(dDecRedondeo.ToString()));
                                    }
                                    else
                                    {
                                        dTotalVacacionesAcumuladas += decimal.Truncate(dDiasVacPendientes);
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                    }

                    //29 y 31 VACACIONES APLAZADAS
                    bdLiq.CargarVacacionesAplazadasDerecho();
                    if (bdLiq.TablaVacacionesAplazadasDer.Count > 0)
                    {
                        //insertamos la cabecera
                        vacBD.Insertar(dNumVinculacion, dVac_VacDerecho, "R",
                           FechaRetiro, FechaRetiro, FechaRetiro, FechaRetiro,
                           "D", DBNull.Value, DBNull.Value, DBNull.Value, DateTime.Now, DBNull.Value, Motor.Certificado.Usuario, "N", null);

                        foreach (LiquidacionDs.VacacionesAplazadasDerRow rVacAplazadasDer in bdLiq.TablaVacacionesAplazadasDer)
                        {
                            vacBD.InsertarDet(dNumVinculacion, dVac_VacDerecho, rVacAplazadasDer.Periodo,
                            "D", FechaRetiro, FechaRetiro, rVacAplazadasDer.Dias);

                            switch (sCodVacacionesMetodo)
                            {
                                // Unlike the pending branch, the deferred "H" branch drops the
                                // fraction with an int cast instead of rounding up, and applies no
                                // dDecRedondeo rounding.
                                case "H":
                                    using (UtilHGBD bdUtil = new UtilHGBD(Motor))
                                    {
                                        dtFechaFinal = bdUtil.SumaDiasHabiles(iCodCalendario, dtFechaVacInicial, (int)rVacAplazadasDer.Dias);
                                        dTotalVacacionesAcumuladas = dTotalVacacionesAcumuladas += (decimal)Fecha.DiferenciaDias(dtFechaVacInicial, dtFechaFinal);
                                        dtFechaVacInicial = bdUtil.FechaHabilSiguiente(iCodCalendario, dtFechaFinal);
                                    }
                                    break;
                                // Deferred "C" rows always drop the fraction; dDecRedondeo is not
                                // used here.
                                case "C":
                                    dTotalVacacionesAcumuladas = dTotalVacacionesAcumuladas + (int)rVacAplazadasDer.Dias;
                                    break;
                                // Same proportion as the pending "F" branch, but the result is
                                // always truncated to whole days.
                                case "F":
                                    dMax_DiasFijos = bdLiq.ObtenerDiasFijosCompensacion(drVinculacion.CodVacacionesMetodo);
                                    bdLiq.VacacionesDiasDerecho(drVinculacion.CodVacacionesMetodo, 1, ref oDias, ref oDiasHabiles);
                                    if ((decimal)oDias == rVacAplazadasDer.Dias)
                                    {
                                        dTotalVacacionesAcumuladas += dMax_DiasFijos;
                                    }
                                    else
                                    {
                                        dDiasVacPendientes = (rVacAplazadasDer.Dias * dMax_DiasFijos) / (decimal)oDias;
                                        dTotalVacacionesAcumuladas += decimal.Truncate(dDiasVacPendientes);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }

                    // Walks month ends from the end of the retirement month up to dtFechaFinal,
                    // counting months ending on the 31st and Februaries ending on the 29th.
                    // Retiring on the 15th of January of a leap year with dtFechaFinal on the 10th
                    // of March visits January 31 and February 29 and stops at March 31, giving one
                    // of each.
                    if (sCodVacacionesMetodo == "H")
                    {
                        for (DateTime dtIteracionFechaRetiro = new DateTime(FechaRetiro.Year, FechaRetiro.Month, DateTime.DaysInMonth(FechaRetiro.Year, FechaRetiro.Month)); dtIteracionFechaRetiro <= dtFechaFinal; dtIteracionFechaRetiro = new DateTime(dtIteracionFechaRetiro.AddMonths(1).Year, dtIteracionFechaRetiro.AddMonths(1).Month, DateTime.DaysInMonth(dtIteracionFechaRetiro.AddMonths(1).Year, dtIteracionFechaRetiro.AddMonths(1).Month)))
                        {
                            if (dtIteracionFechaRetiro.Day == 31)
                            {
                                dAplazados31++;
                            }

                            if (dtIteracionFechaRetiro.Month == 2 && dtIteracionFechaRetiro.Day == 29)
                            {
                                dAplazados29++;
                            }
                        }
                    }

                    // Each branch writes the same three concepts with FechaLiqNovOcasional and
                    // FechaRetiro: CS_VNPD and CS_VNPT with Tot, and VACLD with the accumulated
                    // days.
                    if (FechaRetiro >= dtFechaIniFrec)
                    {
                        // The sequence is fetched just before each insert because
                        // SecuenciaNovOcasional computes it per concept for this vinculacion.
                        dSecuencia = SecuenciaNovOcasional(CS_VNPD);
                        bdNovOcasional.Insertar(dNumVinculacion,
                            CS_VNPD, "VN",
                            FechaLiqNovOcasional, FechaRetiro,
                            "R", Tot, 3, dVac_VacPendientes, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND", dSecuencia, DBNull.Value, "N", null, null);

                        dSecuencia = SecuenciaNovOcasional(CS_VNPT);
                        bdNovOcasional.Insertar(dNumVinculacion,
                        CS_VNPT, "VN",
                        FechaLiqNovOcasional, FechaRetiro,
                        "R", Tot, 3, dVac_VacPendientes, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND", dSecuencia, DBNull.Value, "N", null, null);

                        dSecuencia = SecuenciaNovOcasional("VACLD");
                        bdNovOcasional.Insertar(dNumVinculacion,
                        "VACLD", "VN",
                        FechaLiqNovOcasional, FechaRetiro,
                        "R", dTotalVacacionesAcumuladas, 3, dVac_VacPendientes, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND", dSecuencia, DBNull.Value, "N", null, null);
                    }
                    else
                    {
                        dSecuencia = SecuenciaNovOcasional(CS_VNPD);
                        bdNovOcasional.Insertar(dNumVinculacion,
                            CS_VNPD, "VN",
                            FechaLiqNovOcasional, FechaRetiro, "R", Tot, 3, dVac_VacPendientes, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND", dSecuencia, DBNull.Value, "N", null, null);

                        dSecuencia = SecuenciaNovOcasional(CS_VNPT);
                        bdNovOcasional.Insertar(dNumVinculacion,
                            CS_VNPT, "VN",
                            FechaLiqNovOcasional, FechaRetiro, "R", Tot, 3, dVac_VacPendientes, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND", dSecuencia, DBNull.Value, "N", null, null);

                        dSecuencia = SecuenciaNovOcasional("VACLD");
                        bdNovOcasional.Insertar(dNumVinculacion,
                            "VACLD", "VN",
                            FechaLiqNovOcasional, FechaRetiro, "R", dTotalVacacionesAcumuladas, 3, dVac_VacPendientes, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND", dSecuencia, DBNull.Value, "N", null, null);
                    }

                    // VAXLD and VAFLD are written only when their counters are above zero, which
                    // can only happen under method "H".
                    if (dAplazados31 > 0)
                    {
                        dSecuencia = SecuenciaNovOcasional("VAXLD");
                        bdNovOcasional.Insertar(dNumVinculacion,
                            "VAXLD", "VN",
                            FechaLiqNovOcasional, FechaRetiro,
                            "R", dAplazados31, 3, dVac_VacPendientes, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND", dSecuencia, DBNull.Value, "N", null, null);
                    }
                    if (dAplazados29 > 0)
                    {
                        dSecuencia = SecuenciaNovOcasional("VAFLD");
                        bdNovOcasional.Insertar(dNumVinculacion,
                            "VAFLD", "VN",
                            FechaLiqNovOcasional, FechaRetiro,
                            "R", dAplazados29, 3, dVac_VacPendientes, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND", dSecuencia, DBNull.Value, "N", null, null);
                    }
                }
            }
        }

        private decimal SecuenciaNovPeriodica(string CodConcepto)
        {
            // Asks Motor.SecuenciaCodigo for the SecuenciaNovPeriodica value in NovPeriodica_TCL
            // for this dNumVinculacion, filtered by concept; the concept text goes through
            // Motor.Sql.Cadena before it joins the filter.
            return Motor.SecuenciaCodigo("NovPeriodica_TCL", "NumVinculacion", "SecuenciaNovPeriodica", dNumVinculacion, "CodConcepto = " + Motor.Sql.Cadena(CodConcepto));
        }
        #endregion


        /// <summary>
        /// Liquida parcialmente la vinculacion
        /// </summary>
        /// <param name="FechaIni">Fecha inicial</param>
        /// <param name="FechaFin">Fecha final</param>
        private void LiquidarVincParcial(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin, string CodConceptoGrupo)
        {
            // Clearing sCodConcepto and sToken first means error messages built from them refer
            // only to this evaluation.
            sCodConcepto = "";
            sToken = "";

            IniciarLiquidarFraccion(false);

            // The scheme is set on both the evaluator and bdLiq before the formulas are loaded,
            // because CargarFormulacion takes dCodEsquema.
            dCodEsquema = drVinculacionDet.CodEsquema;
            bdLiq.CodEsquema = drVinculacionDet.CodEsquema;

            CargarSimbolosVinculacion();
            CargarFormulacion(dCodEsquema, CodConceptoGrupo);

            // Novelties and variables must be loaded before EvaluarFormulas; variables are taken
            // as of FechaFin.
            CargarNovedades();
            CargarVariables(FechaFin);
            EvaluarFormulas();
            // Cleared after evaluation so a later failure is not reported against the last concept
            // evaluated.
            sCodConcepto = "";

            // CopiarLiqParcial only appends rows, so the table is emptied first to avoid keeping
            // results from an earlier call.
            bdLiq.TablaLiqParcial.Rows.Clear();
            CopiarLiqParcial();

            CargarPorcentajeEncargo();
            CargarPorcentajeCargo();

            // The partial percentages keep the values just loaded, so later loads of dPorcCargo
            // and dPorcEncargo do not overwrite them.
            dPorcCargoParcial = dPorcCargo;
            dPorcEncargoParcial = dPorcEncargo;
        }

        private decimal SecuenciaNovOcasional(string CodConcepto)
        {
            // Same as SecuenciaNovPeriodica but against NovOcasional_TCL and
            // SecuenciaNovOcasional, for this dNumVinculacion and concept.
            return Motor.SecuenciaCodigo("NovOcasional_TCL", "NumVinculacion", "SecuenciaNovOcasional", dNumVinculacion, "CodConcepto = " + Motor.Sql.Cadena(CodConcepto));
        }

        /// <summary>
        /// Copia la formula al parcial
        /// </summary>
        private void CopiarLiqParcial()
        {
            int i;
            FormulaLiqDs.FormulacionRow rwFormula;
            FormulaLiqDs.LiqParcialDataTable dtLiqParcial = bdLiq.TablaLiqParcial;
            // Every evaluated formula row is scanned, and only non-zero values are added to the
            // partial table, keyed by concept; zero results leave no row.
            for (i = 0; i < dtFormulas.Rows.Count; i++)
            {
                rwFormula = (FormulaLiqDs.FormulacionRow)dtFormulas.Rows[i];
                if (rwFormula.Valor != 0)
                    dtLiqParcial.AddLiqParcialRow(rwFormula.CodConcepto, rwFormula.Valor);
            }
        }

        private void LiquidarCargo(string CodCargo, string Grado)
        {
            // sCodConcepto and sToken are reset so the catch message shows only where this
            // position's evaluation stopped.
            InstanciarObjetos();
            sCodConcepto = "";
            sToken = "";
            try
            {
                String sMensaje = String.Format("LiquidarCargo FechaLiq={0} CodCargo={1} Grado={2}", dtFechaCorte, CodCargo, Grado);
                Motor.Auditoria.Pista("CL", "LiquidarCargo", "E", sMensaje);

                InstanciarObjetos();
                // CodEmpleado is set to 0 because the costing runs for a position and grade, not
                // for an employee.
                bdLiq.CodEmpleado = 0;
                IniciarLiquidarFraccion();
                // Earlier costing rows and messages for this process, position and grade are
                // deleted first, so rerunning a position replaces its results.
                bdLiq.EliminarCosteoLiquidacion(sCodCosteoProceso, 0, CodCargo, Grado);
                bdLiq.EliminarCosteoMensaje(0, CodCargo, Grado);
                // Symbols are loaded for the position and grade at dtFechaCorte, and then formulas
                // and variables, before evaluation and saving.
                CargarSimbolosCargo(CodCargo, Grado, dtFechaCorte);
                CargarFormulacion(sCodConceptoGrupo);
                CargarVariables(dtFechaCorte);
                EvaluarFormulas();
                sCodConcepto = "";
                GuardarCosteoLiquidacion(0, CodCargo, Grado);
            }
            catch (Exception ex)
            {
                // The exception is logged, counted in iErrorLiq and stored as a costing message
                // with the current concept and token, and it is not rethrown, so LiquidarCosteo
                // goes on to the next position; iSecMensaje is post-incremented so each message
                // gets its own sequence.
                UtilHG.EventoCatch(ex);
                iErrorLiq++;
                bdLiq.InsertarCosteoMensaje(0, CodCargo, Grado, iSecMensaje++, String.Format("[{0}][{1}]{2}", sCodConcepto, sToken, ex.ToString()));
            }
        }

        #region Proceso

        /// <summary>
        /// Funcion para iniciar el proceso de liquidacion y registrarlo en la tabla BPProcesoEstado
        /// </summary>
        /// <param name="Opcion">Opcion del informe</param>
        /// <param name="Lista">Lista de empleados</param>
        /// <param name="CodNomina">Codigo de Nomina</param>
        /// <param name="CodProcesoLiquidacionDet">Codigo de detalle generado en la tabla ProcesoLiquidacionDet</param>
        /// <param name="IniciarEn">Fila desde donde iniciar la liquidacion</param>
        /// <param name="Erroneos">Indica que solo liquide erroneos</param>
        /// <returns>Retorna el codigo del proceso estado para validar al finalizar el proceso</returns>
        public long IniciarLiquidarProceso(string Opcion, string Lista, string CodNomina, int CodProcesoLiquidacionDet, int IniciarEn, bool Erroneos)
        {
            // The permission check comes first, so a caller without "Liquidar" rights gets no
            // state record.
            Motor.Seguridad.Permiso("Liquidar","E");
            // These fields are read later by Liquidar and its helpers, so this call must come
            // before them.
            this.sProcOpcion = Opcion;
            this.sProcLista = Lista;
            this.sCodNomina = CodNomina;
            this.iIniciarEn = IniciarEn;
            this.bErroneos = Erroneos;
            this.iCodProcesoLiquidacionDet = CodProcesoLiquidacionDet;
            prcProcesoEstado = new ProcesoEstadoPrc(Motor);
            // A new "LQ" state record is created, with commas in the list shown as spaces in its
            // description; its code is returned so the caller can follow the run.
            lCodProcesoEstado = prcProcesoEstado.Nuevo(String.Format("Liquidacion={0} {1}={2}", CodNomina, Opcion, Lista.Replace(",", " ")), "LQ");
            return lCodProcesoEstado;
        }

        /// <summary>
        /// Funcion para iniciar el proceso de liquidacion y asentar el estado en un proceso existente
        /// </summary>
        /// <param name="CodProceso">Cod Proceso</param>
        /// <param name="Opcion">Opcion del informe</param>
        /// <param name="Lista">Lista de empleados</param>
        /// <param name="CodNomina">Codigo de Nomina</param>
        /// <param name="CodProcesoLiquidacionDet">Codigo de detalle generado en la tabla ProcesoLiquidacionDet</param>
        /// <param name="IniciarEn">Fila desde donde iniciar la liquidacion</param>
        /// <param name="Erroneos">Indica que solo liquide erroneos</param>
        public void IniciarLiquidarProceso(long CodProceso, string Opcion, string Lista, string CodNomina, int CodProcesoLiquidacionDet, int IniciarEn, bool Erroneos)
        {
            // Same setup as the other overload, but it adopts an existing state record and resets
            // it to "P".
            Motor.Seguridad.Permiso("Liquidar", "E");
            this.sProcOpcion = Opcion;
            this.sProcLista = Lista;
            this.sCodNomina = CodNomina;
            this.iIniciarEn = IniciarEn;
            this.bErroneos = Erroneos;
            this.iCodProcesoLiquidacionDet = CodProcesoLiquidacionDet;
            prcProcesoEstado = new ProcesoEstadoPrc(Motor);
            lCodProcesoEstado = CodProceso;
            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Proceso configurado", 0, false);
        }

        /// <summary>
        /// Funcion que inicia el proceso de liquidacion por costeo y genera el estado en la tabla BPProcesoEstado
        /// </summary>
        /// <param name="CodCosteoProceso">Codigo de costeo a liquidar</param>
        /// <param name="Opcion">Opcion de cargos de consulta</param>
        /// <param name="Lista">Lista de cargos</param>
        /// <returns>Retorna el codigo del estado para validar el termino de la ejecucion</returns>
        public long IniciarCosteoProceso(string CodCosteoProceso, string Opcion, string Lista)
        {
            // Costing counterpart of IniciarLiquidarProceso: it checks the "CosteoLiquidar"
            // permission, stores the option, list and costing code, and creates a "CL" state
            // record.
            Motor.Seguridad.Permiso("CosteoLiquidar", "E");
            this.sProcOpcion = Opcion;
            this.sProcLista = Lista;
            this.sCodCosteoProceso = CodCosteoProceso;
            prcProcesoEstado = new ProcesoEstadoPrc(Motor);
            lCodProcesoEstado = prcProcesoEstado.Nuevo(String.Format("Costeo Liquidacion={0} {1}={2}", CodCosteoProceso, Opcion, Lista.Replace(",", " ")), "CL");
            return lCodProcesoEstado;
        }

        /// <summary>
        /// Funcion que inicia el proceso de liquidacion por costeo y asigna estado en la tabla BPProcesoEstado
        /// </summary>
        /// <param name="CodProceso">Cod Proceso</param>
        /// <param name="CodCosteoProceso">Codigo de costeo a liquidar</param>
        /// <param name="Opcion">Opcion de cargos de consulta</param>
        /// <param name="Lista">Lista de cargos</param>
        public void IniciarCosteoProceso(long CodProceso, string CodCosteoProceso, string Opcion, string Lista)
        {
            // Adopts an existing state record for the costing run and sets it to "P" instead of
            // creating one.
            Motor.Seguridad.Permiso("CosteoLiquidar", "E");
            this.sProcOpcion = Opcion;
            this.sProcLista = Lista;
            this.sCodCosteoProceso = CodCosteoProceso;
            prcProcesoEstado = new ProcesoEstadoPrc(Motor);
            lCodProcesoEstado = CodProceso;
            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Proceso configurado", 0, false);
        }

        /// <summary>
        /// Metodo interno para la ejecucion en APP DOMAIN
        /// </summary>
        /// <param name="o"></param>
        public void LiquidarCosteo(object o)
        {
            // The argument is ignored; it only lets the run be started through a method that takes
            // one object.
            LiquidarCosteo();
        }

        /// <summary>
        /// Inicia proceso de liquidacion. Se genera hilo en base en InicarLiquidacion()
        /// </summary>
        public void LiquidarCosteo()
        {
            // The error count, scheme and cancel flag are reset so a reused instance starts clean.
            string CodSuspendido = "";
            string CodConceptoGrupo = "";
            iErrorLiq = 0;
            dCodEsquema = -1;
            bCancelarProceso = false;

            try
            {
                Motor.Seguridad.Permiso("CosteoLiquidar", "E");

                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Cargando datos proceso", 0, false);
                // Loads the cutoff date, status, concept groups and multiplier of the costing
                // process; CodSuspendido must be "P", otherwise the state becomes "E" and nothing
                // is costed.
                bdLiq.DatosCosteoProceso(sCodCosteoProceso, ref dtFechaCorte, ref CodSuspendido, ref sCodConceptoGrupo, ref CodConceptoGrupo, ref dMultiplicador);

                if (CodSuspendido != "P")
                {
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", "No se puede liquidar un proceso en estado " + CodSuspendido, 0, false);
                    return;
                }

                bdLiq.CargarCargoLista(sProcOpcion, sProcLista);
                
                LiquidacionDs.CargoListaDataTable dtCargoLista = bdLiq.TablaCargoLista;
                int Tot = dtCargoLista.Rows.Count;
                // With no positions the loop does not run, so the progress division never sees a
                // zero Tot.
                for (int iCont = 0; iCont < Tot; iCont++)
                {
                    if (bCancelarProceso)
                    {
                        break;
                    }

                    LiquidacionDs.CargoListaRow rwCargoLista = (LiquidacionDs.CargoListaRow)dtCargoLista.Rows[iCont];
                    string CodCargo = rwCargoLista.CodCargo;
                    string Grado;
                    // A row without a grade is costed with CodConceptoGrupo as its grade.
                    if (rwCargoLista.IsGradoNull()) Grado = CodConceptoGrupo; else Grado = rwCargoLista.Grado;

                    LiquidarCargo(CodCargo, Grado);
                    // Progress is integer percent, so position 3 of 7 reports 42; errors are
                    // cumulative across positions.
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", string.Format("Liquidado cargo {0} Grado {1}({2} de {3}). Errores={4}", CodCargo, Grado, iCont + 1, Tot, iErrorLiq), (iCont + 1) * 100 / Tot, false);
                }

                // The final state is "T" in both cases, with 0 percent when cancelled and 100 when
                // finished.
                if (bCancelarProceso)
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Proceso Cancelado", 0, false);
                else
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Terminado", 100, false);
            }
            catch (Exception ex)
            {
                // Only failures outside LiquidarCargo arrive here, since it handles its own, and
                // they end the run in state "E" with the message.
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", ex.Message, 0, false);
            }
        }

        /// <summary>
        /// Metodo interno para la ejecucion en APP DOMAIN
        /// </summary>
        /// <param name="o"></param>
        public void Liquidar(object o)
        {
            // The argument is ignored; this overload only hands over to Liquidar().
            Liquidar();
        }

        void log(string sTexto,decimal NumVinculacion = 0, decimal cont = 0)
        {

            // On the first call the start time is set to now, so the first elapsed value is zero.
            if (logTempTimeIni <= DateTime.MinValue)
                logTempTimeIni = DateTime.Now;
            logTempTimeFin = DateTime.Now;

            var timeDiff = logTempTimeFin - logTempTimeIni;
            // Writes a tab-separated line with the counter, the 12-hour time of day, the time
            // since the previous call, the vinculacion and the text. The elapsed format shows only
            // minutes, seconds and milliseconds, so whole hours are left out.
            logTemp.WriteLine(cont.ToString() + "\t" + DateTime.Now.ToString("hh:mm:ss.fff") + "\t" + timeDiff.ToString("mm\\:ss\\:fff") + "\t" + NumVinculacion.ToString() + "\t" + sTexto);
            logTemp.Flush();
            // The start time is reset after each write, so each line measures the time since the
            // previous log call.
            logTempTimeIni = DateTime.Now;
        }


        /// <summary>
        /// Inicia proceso de liquidacion. Se genera hilo en base en InicarLiquidacion()
        /// </summary>
        public void Liquidar()
        {
            log("6611: Inicio Liquidacion", 0, 1);
            iErrorLiq = 0;
            bCancelarProceso = false;

            try
            {
                Motor.Seguridad.Permiso("Liquidar", "E");


                // Configuration entry 123 is parsed as a decimal with "1" as the default, and
                // decimal.Parse throws on text that is not numeric.
                dPrioridadDescuentoError = decimal.Parse(Motor.LeerConfiguracion(123, "1"));


                IniciarConfiguraciones();

                string CodConceptoGrupo = "";
                int CodProceso = 0;
                // The process values are cleared so that values from an earlier run cannot carry
                // over.
                oCodFrecuencia = null;
                oFechaCorte = null;
                oCodConceptoGrupo = null;
                log("6633: Inicio Liquidacion", 0, 2);

                // bEstadoPorFormula is false only when configuration entry -1 reads "N", which is
                // also its default.
                bEstadoPorFormula = (Motor.LeerConfiguracion(-1, "N") == "N" ? false : true);


                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Cargando datos proceso", 0, false);

                // CodConceptoGrupo receives the process status here and must be "P" for the run to
                // go ahead.
                bdLiq.DatosProcesoLiquidacion(sCodNomina, iCodProcesoLiquidacionDet, ref CodConceptoGrupo, ref CodProceso, ref oCodFrecuencia, ref oFechaCorte, ref oCodConceptoGrupo);
                log("6637: Inicio Liquidacion", 0, 3);

                if (CodConceptoGrupo != "P")
                {
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", "No se puede liquidar un proceso de liquidacion en estado " + CodConceptoGrupo, 0, false);
                    return;
                }
                // The numeric process code is cast to enumProcesoL and chooses the path:
                // retroactive and annual consolidation, multi-period, or the regular
                // per-vinculacion run.
                iCodProceso = (enumProcesoL)CodProceso;

                if (iCodProceso == enumProcesoL.Retroactivo || iCodProceso == enumProcesoL.RetroactivoVigente || iCodProceso == enumProcesoL.ConsolidacionAnual)
                    LiquidarRetroActivos();
                else
                    if (iCodProceso == enumProcesoL.LiqMultiPeriodo)
                    LiqMultiPeriodoVinculaciones();
                else
                    LiquidarVinculaciones();
            }

            catch (Exception ex)
            {
                // Any failure, including the permission check, ends the run in state "E" with the
                // exception message.
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", ex.Message, 0, false);
            }
        }



        /// <summary>
        /// Liquida las vinculaciones
        /// </summary>
        private void LiquidarVinculaciones()
        {
            log("6654: Inicio LiquidarVinculaciones()", 0, 4);
            int Tot = 0;

            try
            {
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Cargando vinculaciones a liquidar", 0, false);
                log("6671: Inicio LiquidarVinculaciones()", 0, 5);
                // Planilla runs take their date window from the frequency; every other process
                // uses the cutoff date as both start and end, and its process code as the origin.
                // A null oFechaCorte makes those casts throw, which ends the run in "E".
                if (iCodProceso == enumProcesoL.Planilla)
                {
                    this.iCodProcedencia = enumProcedenciaL.Planilla;
                    bdLiq.DatosFrecuencia((decimal)oCodFrecuencia, ref dtFechaIniFrec, ref dtFechaFinFrec);

                }
                else
                {
                    this.iCodProcedencia = (enumProcedenciaL)iCodProceso;
                    sCodConceptoGrupo = (string)oCodConceptoGrupo;
                    dtFechaIniFrec = (DateTime)oFechaCorte;
                    dtFechaFinFrec = (DateTime)oFechaCorte;
              
                }


                // The process type chooses which list loader fills TablaVinculacionLista.
                switch (iCodProceso)
                {
                    case enumProcesoL.CalculoAguinaldo:
                        // The bonus calculation widens the window to the first of January of the
                        // cutoff year, so a June cutoff covers January through June.
                        dtFechaIniFrec = new DateTime(dtFechaFinFrec.Year, 1, 1);
                        bdLiq.CargarVinculacionLista(dtFechaIniFrec, dtFechaFinFrec, sProcOpcion, sProcLista, bErroneos, (int)iCodProceso, sCodNomina);
                        break;
                    case enumProcesoL.LiquidacionActivos:
                        bdLiq.CargarVinculacionListaActivos((DateTime)oFechaCorte, sProcOpcion, sProcLista, bErroneos, (int)iCodProceso, sCodNomina);
                        break;
                    case enumProcesoL.Definitiva:
                        bdLiq.CargarVinculacionLista((DateTime)oFechaCorte, sProcOpcion, sProcLista, bErroneos, (int)iCodProceso, sCodNomina, false);
                        break;
                    case enumProcesoL.Planilla:
                        bdLiq.CargarVinculacionLista(sProcOpcion, sProcLista, bErroneos, (int)iCodProceso, (decimal)oCodFrecuencia, sCodNomina, false);
                        break;
                    case enumProcesoL.Norma351:
                        bdLiq.CargarVinculacionLiqDefDesligadaLista((DateTime)oFechaCorte, dtFechaIniLiq, sProcOpcion, sProcLista, bErroneos, (int)iCodProceso, sCodNomina, false);
                        break;
                    default:
                        bdLiq.CargarVinculacionLista(sProcOpcion, sProcLista, bErroneos, (int)iCodProceso, sCodNomina);
                        break;
                }
                log("6727: Inicio LiquidarVinculaciones()",0,6);
                Tot = bdLiq.TablaVinculacionLista.Rows.Count;
                LiquidacionDs.VinculacionListaDataTable dtVinculacionLista = bdLiq.TablaVinculacionLista;

                // Configuration flags 19 to 21 are read once for the whole run, before any
                // vinculacion is settled.
                esCtrlLiqInact = Motor.LeerConfiguracionPrincipal(19, "N");
                esCtrlLiqInactRestric = Motor.LeerConfiguracionPrincipal(20, "N");
                esCtrlValidaLimiteValorNovPer = Motor.LeerConfiguracionPrincipal(21, "N");
                log("6735: Inicio LiquidarVinculaciones()", 0, 7);
                // The position matrix is loaded only when there is something to settle, using the
                // window start.
                if (Tot > 0)
                   dtCargoMatriz = bdLiq.ObtenerCargoMatriz(dtFechaIniFrec);
                log("6739: Inicio LiquidarVinculaciones()", 0, 8);
                // IniciarEn is 1-based, so 1 starts at the first row and a larger value resumes
                // partway through; progress still counts against the full list.
                for (int iCont = iIniciarEn - 1; iCont < Tot; iCont++)
                {
                    if (bCancelarProceso)
                    {
                        break;
                    }

                    LiquidacionDs.VinculacionListaRow rwVinculacionLista = (LiquidacionDs.VinculacionListaRow)dtVinculacionLista.Rows[iCont];
                    log("6745: Inicio LiquidarVinculacion()", rwVinculacionLista.NumVinculacion, 9);
                    LiquidarVinculacion(rwVinculacionLista.NumVinculacion, sCodNomina);
                    log("6747: Fin LiquidarVinculacion()", rwVinculacionLista.NumVinculacion);
                    // Integer percent over the whole list, for example row 5 of 8 reports 62.
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", string.Format("Liquidada vinculacion {0}({1} de {2}). Errores={3}", rwVinculacionLista.NumVinculacion, iCont + 1, Tot, iErrorLiq), (iCont + 1) * 100 / Tot, false);
                }

                if (bCancelarProceso)
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Proceso Cancelado", 0, false);
                else
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Terminado", 100, false);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);

                // The full exception text, not just its message, is stored in the "E" state.
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", ex.ToString(), 0, false);
            }

        }

        /// <summary>
        /// Realiza los calculos para liquidar cada vinculacion como retroactivo
        /// </summary>
        private void LiquidarRetroActivos()
        {
            int iTot = 0;
            // dNumVincAnt is reset to -1 so that no earlier vinculacion counts as the previous
            // one.
            dNumVincAnt = -1;
            try
            {

                // Configuration entry 125 supplies the base percentage concept, and is empty when
                // not set.
                sCodConceptoBasePorcentaje = Motor.LeerConfiguracion(125, "");

                // The retroactive list is loaded as of the cutoff date, and the cast throws if
                // oFechaCorte is null.
                bdLiq.CargarRetroActivoLista(sProcOpcion, sProcLista, (DateTime)oFechaCorte, bErroneos, (int)iCodProceso, sCodNomina);

                dtFechaIniFrec = (DateTime)oFechaCorte;
                dtFechaFinFrec = (DateTime)oFechaCorte;


                iTot = bdLiq.TablaRetroActivoLista.Rows.Count;
                LiquidacionDs.RetroActivoListaDataTable dtRetroActivoLista = bdLiq.TablaRetroActivoLista;
                // Every row of this run is settled with origin RetroActivoH.
                iCodProcedencia = enumProcedenciaL.RetroActivoH;
                sCodConceptoGrupo = sCodConceptoGrupo;

                // The difference limit comes from configuration entry 106, with "1" as the
                // default.
                dLimiteDiferenciaRetroactivo = decimal.Parse(Motor.LeerConfiguracion(106, "1"));

                // Same resume rule as the regular run: iIniciarEn is 1-based, and each row is
                // settled over its own FechaIni to FechaFin range.
                for (int iCont = iIniciarEn - 1; iCont < iTot; iCont++)
                {
                    if (bCancelarProceso)
                    {
                        break;
                    }

                    LiquidacionDs.RetroActivoListaRow rwRetroActivoLista = (LiquidacionDs.RetroActivoListaRow)dtRetroActivoLista.Rows[iCont];

                    LiquidarRetroActivo(rwRetroActivoLista.NumVinculacion, rwRetroActivoLista.FechaIni, rwRetroActivoLista.FechaFin);
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", string.Format("Liquidado retroactivo {0}({1} de {2}). Errores={3}", rwRetroActivoLista.NumVinculacion, iCont + 1, iTot, iErrorLiq), (iCont + 1) * 100 / iTot, false);
                }

                if (bCancelarProceso)
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Proceso Cancelado", 0, false);
                else
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Terminado", 100, false);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                // Loading failures and any exception thrown by LiquidarRetroActivo end the run in
                // "E" with the full exception text.
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", ex.ToString(), 0, false);
            }
        }
        #endregion
    }
}
