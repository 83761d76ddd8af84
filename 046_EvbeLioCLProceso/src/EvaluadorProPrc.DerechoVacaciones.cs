/*
 * Calculates vacation entitlement periods, splits partitioned novelty values, evaluates the
 * formulation rows for each concept, and records costing, balances and replacement-absence alerts
 * for the vinculación being liquidated. The methods share instance state of the partial class:
 * drVinculacion and the liquidation dates, the bdLiq data layer and its loaded tables, and
 * per-concept fields such as sCodConcepto. EvaluarFormulas resets the per-concept fields, lets
 * DoEvaluate fill them, and then passes them to EvaluarFormulaPensionado. GuardarCosteoLiquidacion
 * reads the Valor that EvaluarFormulas stores on each row, and balances must be registered with
 * InicializarSaldo before AcumularValorSaldo adds to them.
 */
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace EvbeLio.CL.Proceso
{
    public partial class EvaluadorProPrc : BasePrc
    {
        /// <summary>
        /// Builds the pending ("P") vacation entitlement rows for the current vinculación up to
        /// FechaFinLiqVac. It finds the last recorded period, closes it if its end now falls inside
        /// the limit, then appends periods of DiasPeriodo days. In the annual setting ("S") each
        /// period is inserted whole. Otherwise, once no whole period fits, it switches to steps of
        /// 1/cantidadDiasPeriodo and accrues their share into the open period, carrying any excess
        /// into the next one.
        /// </summary>
        private void VerificarVacacionesDerecho()
        {
            // Set to true only when the monthly branch switches to fractional steps; until then
            // every fitted period is inserted as a new row.
            bool RetomaAcumulado = false;
            bool EsFechaRetroactiva = false;
            // Upper limit for period ends; it is the liquidation end date and is not reassigned in
            // this method.
            DateTime FechaFinLiqVac = dtFechaFinLiq;
            decimal PeriodoNow = 0;
            decimal MetodoVacaciones = drVinculacion.CodVacacionesMetodo;
            decimal CodCalendario = drVinculacion.CodCalendario;

            // A method code of 0 means no vacation method applies, so nothing is computed.
            if (MetodoVacaciones == 0)
                return;

            // In the monthly setting, a liquidation that ends after the payroll date is not
            // accrued.
            if (Configuracion.sMetodoVacAnualOMensual.Equals("N") && FechaFinLiqVac > dtFechaNomina)
                return;

            decimal DiasPeriodo = VacacionesMetodoDiasPeriodo(MetodoVacaciones);
            // Keeps the full period length, because DiasPeriodo is later divided or shortened and
            // the retroactive scaling needs the original value.
            decimal DiasPeriodoDefault = DiasPeriodo;

            // Without a positive period length there is nothing to accrue.
            if (DiasPeriodo <= 0)
                return;

            if (Configuracion.sMetodoVacAnualOMensual.Equals("N"))
            {
                PeriodoNow = bdLiq.VacacionesUltimoPerido(dNumVinculacion);

                if (PeriodoNow > 0)
                {
                    bdLiq.CargarVacacionesDerecho(dNumVinculacion, PeriodoNow);
                    if (bdLiq.TablaVacacionesDerecho.Rows.Count > 0)
                    {
                        LiquidacionDs.VacacionesDerechoRow drLast = (LiquidacionDs.VacacionesDerechoRow)bdLiq.TablaVacacionesDerecho.Rows[0];

                        // In the monthly setting, a last period numbered 998 or higher stops the
                        // whole calculation.
                        if (drLast.Periodo >= 998)
                            return;
                    }
                    // Reset so the last period is read again after the pending rows are deleted
                    // below.
                    PeriodoNow = 0;
                }
            }

            // In the monthly setting, a confirmed retirement inside the liquidation range leaves
            // the existing rows untouched; every other case rebuilds them.
            if (Configuracion.sMetodoVacAnualOMensual.Equals("N") && !drVinculacion.IsRetiroFechaNull() && !drVinculacion.IsRetiroConfirmadoNull() && drVinculacion.RetiroConfirmado.Equals("S") && drVinculacion.RetiroFecha >= dtFechaIniLiq && drVinculacion.RetiroFecha <= dtFechaFinLiq)
            { }
            else
            {
                // Pending rows for this payroll are deleted first, so a rerun recreates them
                // instead of adding to them.
                bdLiq.EliminarVacacionesDerecho(dNumVinculacion, "P", sCodNomina);

                if (PeriodoNow <= 0)
                    PeriodoNow = bdLiq.VacacionesUltimoPerido(dNumVinculacion);

                bool Continuar = false;
                DateTime FechaIni = DateTime.MinValue;
                DateTime FechaFin;
                object DiasDerecho = null;
                object nullValue = null;
                LiquidacionDs.VacacionesDerechoRow drAcumulado = null;
                decimal diasPendientes = 0;

                // Resumes from the last period. If its end is still open and the computed end is
                // within the limit, it is closed now. If it stays open the method ends, because
                // the next period can only start the day after it. Its accumulated days seed
                // diasPendientes.
                if (PeriodoNow != 0)
                {
                    bdLiq.CargarVacacionesDerecho(dNumVinculacion, PeriodoNow);
                    drAcumulado = (LiquidacionDs.VacacionesDerechoRow)bdLiq.TablaVacacionesDerecho.Rows[0];
                    if (drAcumulado.IsFechaFinNull())
                    {
                        FechaFin = CalcularFechaFin(drAcumulado.FechaIni, DiasPeriodo);
                        if (FechaFin <= FechaFinLiqVac)
                        {
                            drAcumulado.FechaFin = FechaFin;
                            bdLiq.ActualizarVacacionesDerecho(dNumVinculacion, PeriodoNow, FechaFin, sCodNomina);
                        }
                    }
                    if (!RetomaAcumulado)
                    {
                        if (drAcumulado.IsFechaFinNull())
                            return;
                        FechaIni = drAcumulado.FechaFin.AddDays(1);
                    }
                    diasPendientes = drAcumulado.AcumuladoDiasL;
                }
                else
                {
                    // With no prior period, accrual starts at the company hire date with nothing
                    // pending.
                    FechaIni = drVinculacion.FechaIngresoEmpresa;
                    diasPendientes = 0;
                }
                // Annual setting: each iteration inserts one full period while its end fits the
                // limit.
                if (Configuracion.sMetodoVacAnualOMensual.Equals("S"))
                {
                    bool esPrimerPeriodo = true;
                    while (!Continuar)
                    {
                        // Special rule when configuration 6572 is "S" and the scheme is listed in
                        // the comma-separated configuration 141. Periods may then end up to one
                        // month past the limit and stop at a retirement. int.Parse throws if the
                        // list has a non-numeric entry.
                        if (Motor.LeerConfiguracion(6572, "N") == "S"
                            && Motor.LeerConfiguracion(141, "1").Split(',').Select(int.Parse).ToArray().Any(n => n == drVinculacionDet.CodEsquema))
                        {
                            // On the first iteration only, the new end may be computed from a
                            // third argument. This applies when the resumed period ended after the
                            // last day of the month taken from its CodNomina (first four
                            // characters as year, next two as month). The extra argument is the
                            // day after that month end.
                            if (esPrimerPeriodo && drAcumulado != null && !drAcumulado.IsFechaFinNull() && !drAcumulado.IsCodNominaNull() && drAcumulado.FechaFin > new DateTime(int.Parse(drAcumulado.CodNomina.Substring(0, 4)), int.Parse(drAcumulado.CodNomina.Substring(4, 2)), DateTime.DaysInMonth(int.Parse(drAcumulado.CodNomina.Substring(0, 4)), int.Parse(drAcumulado.CodNomina.Substring(4, 2)))))
                                FechaFin = CalcularFechaFin(FechaIni, DiasPeriodo, new DateTime(int.Parse(drAcumulado.CodNomina.Substring(0, 4)), int.Parse(drAcumulado.CodNomina.Substring(4, 2)), DateTime.DaysInMonth(int.Parse(drAcumulado.CodNomina.Substring(0, 4)), int.Parse(drAcumulado.CodNomina.Substring(4, 2)))).AddDays(1));
                            else
                                FechaFin = CalcularFechaFin(FechaIni, DiasPeriodo);

                            // A period is recorded only when there is no retirement date, or the
                            // retirement is confirmed and falls after the period end; an
                            // unconfirmed retirement date stops the loop.
                            if (drVinculacion.IsRetiroFechaNull() || !drVinculacion.IsRetiroFechaNull() && !drVinculacion.IsRetiroConfirmadoNull() && drVinculacion.RetiroConfirmado.Equals("S") && drVinculacion.RetiroFecha > FechaFin)
                            {
                                if (FechaFin <= FechaFinLiqVac.AddMonths(1))
                                {
                                    PeriodoNow += 1;
                                    diasPendientes += DiasPeriodo;

                                    // Entitled days and a second value are read for this method
                                    // and period number; a DBNull entitlement aborts the
                                    // liquidation with an exception.
                                    bdLiq.VacacionesDiasDerecho(MetodoVacaciones, PeriodoNow, ref DiasDerecho, ref nullValue);

                                    if (DiasDerecho == System.DBNull.Value)
                                        throw new ApplicationException(string.Format(" No se encuentran dias derecho para metodo vacaciones = {0} y Periodo = {1}", MetodoVacaciones, PeriodoNow));

                                    // diasPendientes is cumulative, so each row carries the
                                    // running total of period days, including the resumed
                                    // accumulation.
                                    bdLiq.InsertarVacacionesDerecho(dNumVinculacion, PeriodoNow, MetodoVacaciones, (decimal)DiasDerecho, (string)nullValue, FechaIni, FechaFin, "P", diasPendientes, sCodNomina);

                                    FechaIni = FechaFin.AddDays(1);
                                }
                                else
                                    Continuar = true;
                            }
                            else
                                Continuar = true;
                        }
                        else
                        {
                            // Default annual path: the same insert step, limited strictly to
                            // FechaFinLiqVac.
                            FechaFin = CalcularFechaFin(FechaIni, DiasPeriodo);
                            if (FechaFin <= FechaFinLiqVac)
                            {
                                PeriodoNow += 1;
                                diasPendientes += DiasPeriodo;

                                bdLiq.VacacionesDiasDerecho(MetodoVacaciones, PeriodoNow, ref DiasDerecho, ref nullValue);

                                if (DiasDerecho == System.DBNull.Value)
                                    throw new ApplicationException(string.Format(" No se encuentran dias derecho para metodo vacaciones = {0} y Periodo = {1}", MetodoVacaciones, PeriodoNow));

                                bdLiq.InsertarVacacionesDerecho(dNumVinculacion, PeriodoNow, MetodoVacaciones, (decimal)DiasDerecho, (string)nullValue, FechaIni, FechaFin, "P", diasPendientes, sCodNomina);

                                FechaIni = FechaFin.AddDays(1);
                            }
                            else
                                Continuar = true;
                        }
                        // Only the first iteration may use the month-end adjustment above.
                        esPrimerPeriodo = false;
                    }
                }
                else
                {
                    // Number of fractions per period for this method; 0 or less falls back to 12,
                    // so a 360-day period becomes 30-day steps.
                    decimal cantidadDiasPeriodo = bdLiq.VacacionesMetodoTiempoDivisionDiasPeriodo(MetodoVacaciones);
                    decimal diasPeriodoMenor = 0;

                    if (cantidadDiasPeriodo <= 0)
                        cantidadDiasPeriodo = 12;

                    // unaVez marks that the next recorded step must start a new row instead of
                    // adding to the open period.
                    bool unaVez = false;
                    while (!Continuar)
                    {
                        FechaFin = CalcularFechaFin(FechaIni, DiasPeriodo);

                        // In fractional mode an overshooting step is shortened. mesesPorDias
                        // starts at the day difference to the limit and drops by one until the
                        // computed end fits. DiasPeriodo then becomes the real length of the
                        // shortened step.
                        if (RetomaAcumulado && FechaFin > FechaFinLiqVac)
                        {
                            decimal mesesPorDias = EVROLIN.HG.Comun.Fecha.DiferenciaDias(FechaIni, FechaFinLiqVac);

                            // No remaining days up to the limit ends the method.
                            if (mesesPorDias <= 0 || EVROLIN.HG.Comun.Fecha.DiferenciaDias(FechaIni, FechaFinLiqVac) <= 0)
                                return;

                            while (FechaFin > FechaFinLiqVac)
                            {
                                FechaFin = CalcularFechaFin(FechaIni, mesesPorDias);
                                mesesPorDias -= 1;
                            }
                            DiasPeriodo = EVROLIN.HG.Comun.Fecha.DiferenciaDias(FechaIni, FechaFin);
                        }

                        if (FechaFin <= FechaFinLiqVac)
                        {
                            //Aumentar Periodo
                            if (!RetomaAcumulado || (unaVez && !EsFechaRetroactiva))
                            {
                                PeriodoNow += 1;
                            }
                            diasPendientes += DiasPeriodo;

                            bdLiq.VacacionesDiasDerecho(MetodoVacaciones, PeriodoNow, ref DiasDerecho, ref nullValue);

                            if (DiasDerecho == System.DBNull.Value)
                                throw new ApplicationException(string.Format(" No se encuentran dias derecho para metodo vacaciones = {0} y Periodo = {1}", MetodoVacaciones, PeriodoNow));

                            //Arrastra sobre el anterior
                            if (RetomaAcumulado)
                            {
                                // In fractional mode the entitlement becomes the share for this
                                // step. It is divided by cantidadDiasPeriodo, or scaled by
                                // DiasPeriodo/DiasPeriodoDefault for retroactive dates. A
                                // shortened step is cut further in proportion to diasPeriodoMenor.
                                // Example: 15 days, 12 fractions, 30-day steps: a full step gives
                                // 1.25 and a 15-day step gives 0.625.
                                decimal incialDiasDerecho = (decimal)DiasDerecho;

                                if (EsFechaRetroactiva)
                                    DiasDerecho = incialDiasDerecho * DiasPeriodo / DiasPeriodoDefault;
                                else
                                    DiasDerecho = incialDiasDerecho / cantidadDiasPeriodo;
                                if (DiasPeriodo < diasPeriodoMenor)
                                    DiasDerecho = ((decimal)DiasDerecho * DiasPeriodo) / diasPeriodoMenor;

                                if (!EsFechaRetroactiva)
                                {
                                    // When the open period is pending and not yet full, a step
                                    // that would overfill it caps it at the full entitlement. That
                                    // period is closed one year after its start, and the excess
                                    // goes to a new period starting then. Example: 14.5 held plus
                                    // 1.25 is capped at 15, and the next period starts with 0.75.
                                    if (drAcumulado != null && !drAcumulado.IsFechaFinNull() && drAcumulado.Dias < incialDiasDerecho && drAcumulado.Estado.Equals("P"))
                                    {
                                        if (drAcumulado.Dias + decimal.Parse(DiasDerecho.ToString()) > incialDiasDerecho)
                                        {
                                            DiasDerecho = drAcumulado.Dias + (decimal)DiasDerecho - incialDiasDerecho;
                                            drAcumulado.Dias = incialDiasDerecho;
                                            // The capped row is written as PeriodoNow - 1, the
                                            // period before the one counted for this step.
                                            bdLiq.ActualizarVacacionesDerechoDias(dNumVinculacion, PeriodoNow - 1, drAcumulado.Dias, drAcumulado.FechaIni.AddYears(1).AddDays(-1), sCodNomina, diasPendientes, true);
                                            unaVez = true;
                                            FechaIni = drAcumulado.FechaIni.AddYears(1);
                                        }
                                        else if (unaVez)
                                        {
                                            PeriodoNow -= 1;
                                            unaVez = false;
                                        }
                                    }
                                }
                            }
                            // New rows are inserted for whole periods and for the first step of a
                            // new period; other steps update the open period's days and end date.
                            if (!RetomaAcumulado || unaVez)
                            {
                                bdLiq.InsertarVacacionesDerecho(dNumVinculacion, PeriodoNow, MetodoVacaciones, (decimal)DiasDerecho, (string)nullValue, FechaIni, FechaFin, "P", diasPendientes, sCodNomina);
                                unaVez = false;
                            }
                            else
                            {
                                bool EstadoActualizado = false;
                                // The update is flagged when the open period was already written
                                // by this same payroll code, compared ignoring case.
                                if (drAcumulado != null && !drAcumulado.IsCodNominaNull() && drAcumulado.CodNomina.Equals(sCodNomina, StringComparison.OrdinalIgnoreCase))
                                    EstadoActualizado = true;
                                bdLiq.ActualizarVacacionesDerechoDias(dNumVinculacion, PeriodoNow, (decimal)DiasDerecho, FechaFin, sCodNomina, diasPendientes, EstadoActualizado);
                            }

                            FechaIni = FechaFin.AddDays(1);
                        }
                        else
                        {
                            // The first whole period that overshoots switches to fractional mode.
                            // Example: 360 days / 12 gives 30-day steps, which are kept as
                            // diasPeriodoMenor for later shortening.
                            if (!RetomaAcumulado)
                            {
                                DiasPeriodo = DiasPeriodo / cantidadDiasPeriodo;
                                diasPeriodoMenor = DiasPeriodo;
                                RetomaAcumulado = true;
                                unaVez = true;
                            }
                            else
                                // Como el primer ciclo solo lo esta haciendo por el menor valor (diasPeriodoMenor), los demas periodos hay que volverlos a calcular.
                                Continuar = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// For a liquidation run that is not both partial and retroactive, adds "VN" detail lines.
        /// Each splits a formula's value across the detail lines of its linked day concepts, in
        /// proportion to their VALOR.
        /// </summary>
        private void EvaluarNovedadesParticionadas()
        {
            if (iCodProceso == enumProcesoL.Liquidacion && (!EsProcesoParcial || !EsProcesoRetroactivos(ProcesoPrincipal.Proceso)))
            {
                Dictionary<string, string> novedadesParciales = bdLiq.CargarNovedadesParticion();
                List<LiquidacionDet_MCL> conceptosAParticionar = new List<LiquidacionDet_MCL>();
                // New lines get sequence numbers that follow the existing ones.
                int secuencia = _liquidacionDetLista.Count + 1;
                foreach (KeyValuePair<string, string> concepto in novedadesParciales)
                {
                    // Validaciones rápidas: ¿tiene det? ¿está asociada y tiene FORValor?
                    if (!_liquidacionDetLista.Exists(x => x.CODCONCEPTO == concepto.Key) || !FormulaConValor(concepto.Value))
                        continue;

                    // sCodConcepto is shared state and is set to the target concept before
                    // FormulaValor runs.
                    sCodConcepto = concepto.Value;

                    // Dividir el valor para los dias det
                    decimal valor = FormulaValor(concepto.Value);

                    // All keys mapped to the same target share one denominator. Each key's pass
                    // creates only its own shares, and together they add up to the value, apart
                    // from rounding. Example: value 300 with day lines of 10 and 20 gives 100 and
                    // 200. A zero total makes the decimal division throw DivideByZeroException.
                    var conceptosDias = novedadesParciales.Where(x => x.Value == concepto.Value).Select(x => x.Key);
                    decimal totalValorDias = _liquidacionDetLista.Where(x => conceptosDias.Contains(x.CODCONCEPTO)).Sum(x => x.VALOR);

                    foreach (var detDias in _liquidacionDetLista.Where(x => x.CODCONCEPTO == concepto.Key))
                    {
                        decimal valorResul = valor * detDias.VALOR / totalValorDias;
                        LiquidacionDet_MCL conceptoAPart = new LiquidacionDet_MCL()
                        {
                            NUMVINCULACION = dNumVinculacion,
                            CODCONCEPTO = concepto.Value,
                            FECHA = dtFechaFinLiq,
                            CODPROCEDENCIA = (int)iCodProcedencia,
                            CODNOMINA = sCodNomina,
                            CLASECONCEPTO = "VN",
                            SECUENCIA = secuencia++,
                            CODPROCESO = (int)iCodProceso,
                            SECUENCIANOVPERIODICA = detDias.SECUENCIANOVPERIODICA,
                            CODCONCEPTOBASE = detDias.CODCONCEPTO,
                            VALOR = Util.Redondeo(valorResul, (int)dMetodoRedondeo, Configuracion.dDecRedondeo)
                        };
                        conceptosAParticionar.Add(conceptoAPart);
                    }
                }
                // New lines are added after the loop, so the lookups and totals above see only the
                // original detail lines and the list is not changed while being enumerated.
                _liquidacionDetLista.AddRange(conceptosAParticionar);
            }
        }
        /// <summary>
        /// When the period end equals the liquidation end on February 28 or 29, adds the days that
        /// bring that month to 30 to both counters: 2 on the 28th and 1 on the 29th.
        /// </summary>
        private void ValidarVacacionesFebrero(DateTime FechaFinPeriodo, DateTime FechaFinLiqVac, ref decimal AcumuladoDias, ref decimal DiasPeriodo)
        {
            if (FechaFinPeriodo.Equals(FechaFinLiqVac) && FechaFinPeriodo.Month.Equals(2) && FechaFinLiqVac.Month.Equals(2))
            {
                if (FechaFinPeriodo.Day.Equals(28) && FechaFinLiqVac.Day.Equals(28))
                {
                    //Para validar cuando el mes de febrero es de 28 dias el calendario 360
                    AcumuladoDias += 2;
                    DiasPeriodo += 2;
                }
                if (FechaFinPeriodo.Day.Equals(29) && FechaFinLiqVac.Day.Equals(29))
                {
                    //Para validar cuando el mes de febrero es de 29 dias el calendario normal
                    AcumuladoDias += 1;
                    DiasPeriodo += 1;
                }
            }
        }
        /// <summary>
        /// Evaluates each formulation row in order and stores its value and date on the row.
        /// Per-concept shared fields are set or reset first, so DoEvaluate and
        /// EvaluarFormulaPensionado see values for the current concept only.
        /// </summary>
        private void EvaluarFormulas()
        {
            FormulaLiqDs.FormulacionRow drFormula;
            decimal valor;
            for (int i = 0; i < bdLiq.TablaFormulacion.Rows.Count; i++)
            {
                //Control tiempos de ejecucion por Concepto
                long n = DateTime.Now.Ticks;

                drFormula = bdLiq.TablaFormulacion[i];
                sCodConcepto = drFormula.CodConcepto;
                _claseConceptoPensionado = string.Empty;
                _codNovedadGALBEDEX = null;

                // Concepts excluded from evaluation are zeroed and dated at the liquidation end.
                if (_aplicaEvaluarConceptosEspecificos && _conceptoNoEvaluarDic.ContainsKey(sCodConcepto))
                {
                    drFormula.Valor = 0;
                    drFormula.Fecha = dtFechaFinLiq;
                    continue;
                }

                if (drFormula.IsFuncionNovedadNull())
                    sFuncionNovedad = "N";
                else
                    sFuncionNovedad = drFormula.FuncionNovedad;

                if (bEstadoPorFormula)
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", string.Format("Procesando Vinc={0} Concepto={1}", dNumVinculacion, sCodConcepto), -1, false);

                // A null Redondeo counts as 0; a non-numeric value makes decimal.Parse throw.
                dAplicaRedondeo = decimal.Parse(drFormula.Redondeo != null ? drFormula.Redondeo : "0");

                // In partial retroactive runs, concepts listed in ConceptosNoAplica take their
                // historical sum over the liquidation range instead of a new evaluation.
                if (EsProcesoParcial && EsProcesoRetroactivos(ProcesoPrincipal.Proceso))
                {
                    if (ConceptosNoAplica.Exists(x => x.CodConcepto == drFormula.CodConcepto))
                    {
                        valor = ObtenerValorHistorico(drFormula.CodConcepto, dtFechaIniLiq, dtFechaFinLiq);
                    }
                    else
                        valor = DoEvaluate(drFormula.Formula, drFormula.CodConcepto);

                }
                else
                {
                    valor = DoEvaluate(drFormula.Formula, drFormula.CodConcepto);
                }

                drFormula.Valor = valor;
                // Evaluated rows are dated with dtFechaConcepto, unlike excluded rows.
                drFormula.Fecha = dtFechaConcepto;

                // The second deduction priority is copied only when positive.
                if (lPrioridadDescuento2 > 0)
                    drFormula.PrioridadDescuento2 = lPrioridadDescuento2;

                EvaluarFormulaPensionado(drFormula, sCodConcepto, valor);
            }
        }
        /// <summary>
        /// Applies only to pensioner schemes. It uses any class set during evaluation and records
        /// the liquidated value with the novelty code for the concept. It also copies the
        /// garnishment priority and creation date from the matching novelty; a missing subtype
        /// priority becomes 9999.
        /// </summary>
        private void EvaluarFormulaPensionado(FormulaLiqDs.FormulacionRow drFormula, string codConcepto, decimal valor)
        {
            if (_infoGeneralPensionados.EsEsquemaPensionados)
            {
                if (!string.IsNullOrWhiteSpace(_claseConceptoPensionado))
                    drFormula.ClaseConcepto = _claseConceptoPensionado;


                _conceptoLiquidadoInfoLista.Add(codConcepto, new ConceptoLiquidadoInfo_M
                {
                    CodNovedadGALBEDEX = _codNovedadGALBEDEX,
                    ValorLiquidado = valor
                });

                if (_codNovedadGALBEDEX.HasValue)
                {
                    var novedadGALBEDEX = _novedadGALBEDEXLista.FirstOrDefault(x => x.Novedad.CODNOVPERIODICA == _codNovedadGALBEDEX.Value);
                    if (novedadGALBEDEX?.Embargo != null)
                    {
                        drFormula.EmbargoPrioridad = novedadGALBEDEX.EmbargoSubTipo?.PRIORIDAD ?? 9999;
                        drFormula.EmbargoFecha = novedadGALBEDEX.Embargo.FECHACREACION;
                    }
                }
            }
        }
        /// <summary>
        /// Sums historical values for the concept dated within the inclusive range; a null history
        /// or no match gives 0.
        /// </summary>
        private decimal ObtenerValorHistorico(string codConcepto, DateTime fechaIni, DateTime fecha)
        {
            var Liq = LiquidacionHistorica?.Where(x => x.CodConcepto == codConcepto && x.Fecha >= fechaIni && x.Fecha <= fecha);
            if (Liq != null)
                return Liq.Sum(x => x.Valor);
            else
                return 0;
        }
        /// <summary>
        /// Writes one costing row for each formulation row with a nonzero value, so EvaluarFormulas
        /// must have filled Valor first.
        /// </summary>
        private void GuardarCosteoLiquidacion(decimal NumVinculacion, string CodCargo, string Grado)
        {
            FormulaLiqDs.FormulacionRow drFormula;

            for (int i = 0; i < bdLiq.TablaFormulacion.Rows.Count; i++)
            {
                drFormula = bdLiq.TablaFormulacion[i];
                if (drFormula.Valor != 0)
                    bdLiq.InsertarCosteoLiquidacion(sCodCosteoProceso, NumVinculacion, CodCargo, Grado, drFormula.CodConcepto, drFormula.Valor);
            }
        }
        /// <summary>
        /// Registers the concept with a zero balance; an existing balance is kept.
        /// </summary>
        private void InicializarSaldo(string CodConcepto)
        {
            if (!SaldoConcepto.ContainsKey(CodConcepto))
            {
                SaldoConcepto.Add(CodConcepto, 0.0M);
            }
        }
        /// <summary>
        /// Only concepts already registered by InicializarSaldo accumulate; values for other
        /// concepts are ignored.
        /// </summary>
        private void AcumularValorSaldo(string CodConcepto, decimal Valor)
        {
            if (SaldoConcepto.ContainsKey(CodConcepto))
                SaldoConcepto[CodConcepto] = (decimal)SaldoConcepto[CodConcepto] + Valor;
        }
        /// <summary>
        /// Checks that the referenced vinculación in a replacement has an absence. Configuration
        /// word 0 ("S", exact case) enables the check, and word 1 ("S", any case) sets the
        /// severity. If word 1 is "S", an error is logged, iErrorLiq is incremented and true is
        /// returned. Otherwise a "P" alert is logged and false is returned. The result is also
        /// false when the check is off, the reference is 0, there is no replacement, or both checks
        /// pass.
        /// </summary>
        private Boolean ValidaAusentismo(decimal RefNumvinculacion, decimal NumVinculacion)
        {
            string sAplica;
            string sMensajeIncidencia;

            sAplica = Configuracion.Palabra[0].Trim();
            sMensajeIncidencia = Configuracion.Palabra[1].Trim();

            if (string.Compare(sAplica, "S", false) == 0)
            {
                if (RefNumvinculacion != 0)
                {
                    if (bdLiq.ValidaRemplazo(NumVinculacion, RefNumvinculacion))
                    {
                        // First check: an absence of the referenced vinculación, given the
                        // retirement date or DBNull.
                        if (!bdLiq.ValidaAusenciaVinculacion(RefNumvinculacion, drVinculacion.IsRetiroFechaNull() ? DBNull.Value : (object)drVinculacion.RetiroFecha))
                        {
                            if (string.Compare(sMensajeIncidencia, "S", true) == 0)
                            {
                                InsertarMensaje("E", "Alerta: El funcionario referenciado no presenta ausencia para la fecha.");
                                iErrorLiq += 1;
                                return true;
                            }
                            else
                            {
                                InsertarMensaje("P", "Alerta: El funcionario referenciado no presenta ausencia para la fecha.");
                                return false;
                            }
                        }

                        // Second check: absence novelties between dtFechaMinLiq and dtFechaMaxLiq.
                        if (!bdLiq.ValidaAusenciaNovVinculacion(RefNumvinculacion, dtFechaMinLiq, dtFechaMaxLiq, drVinculacion.IsRetiroFechaNull() ? DBNull.Value : (object)drVinculacion.RetiroFecha))
                        {
                            if (string.Compare(sMensajeIncidencia, "S", true) == 0)
                            {
                                InsertarMensaje("E", "Alerta: El funcionario referenciado no presenta ausencia para la fecha.");
                                iErrorLiq += 1;
                                return true;
                            }
                            else
                            {
                                InsertarMensaje("P", "Alerta: El funcionario referenciado no presenta ausencia para la fecha.");
                                return false;
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}
