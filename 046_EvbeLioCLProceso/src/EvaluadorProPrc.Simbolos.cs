/*
 * Implements the functions that payroll concept formulas call during a liquidation, and writes the
 * trace of each resolved formula to the CONCEPTOLOGDET table. Most functions first look for a
 * string key made of the function name and its arguments in CacheFunciones, and return the stored
 * result if found. Otherwise they read values through bdLiq or Motor, combine them with the
 * current liquidation's formula results (FormulaExiste, FormulaCalculada, FormulaValor), and store
 * the result under that key. They share instance state: iCodProceso, the cut-off and liquidation
 * dates, and sCodConcepto, the concept being evaluated. A formula that reads another concept's
 * current value requires that concept to be calculated first; otherwise the call throws
 * ApplicationException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.Proceso
{
    public partial class EvaluadorProPrc : EVROLIN.HG.Proceso.BasePrc
    {
        #region Simbolos

        /// <summary>
        /// Writes one log row per resolved function of the stack, then one row with the stack's
        /// final value, all tagged with the stack's concept and date range.
        /// </summary>
        private void InsertarLog(MyStack myStack)
        {
            try
            {
                // Walks FormulaResuelta from the last entry to the first, so the rows are written
                // in the reverse of the list's order.
                for (int i = myStack.FormulaResuelta.Count - 1; i >= 0; i--)
                {
                    var funcion = myStack.FormulaResuelta[i];
                    // Each row reads like "Funcion(p1, p2): Valor". Parametros is cast to
                    // List<object>, so a different runtime type throws and ends up in the catch
                    // below.
                    InsertarLog(
                        myStack.CodConcepto,
                        myStack.FechaIni,
                        myStack.FechaFin,
                        string.Format("{0}({1}): {2}",
                            funcion.Funcion,
                            string.Join(", ", ((List<object>)funcion.Parametros)
                                .Select(x => x.ToString())),
                            funcion.Valor)
                            );
                }

                // The final value is written after every function row, so it takes the highest
                // sequence number of the stack.
                InsertarLog(myStack.CodConcepto, myStack.FechaIni, myStack.FechaFin, myStack.ValorFinal.ToString());
            }
            catch (Exception e)
            {
                // Any exception while building or inserting the rows is recorded as one more row
                // holding "Error: " and the message instead of being thrown. Rows written before
                // the failure stay in the table.
                InsertarLog(myStack.CodConcepto, myStack.FechaIni, myStack.FechaFin, "Error: " + e.Message);
            }
        }

        /// <summary>
        /// Inserts one CONCEPTOLOGDET row: the dNumVinculacion link number, the concept code, both
        /// dates as yyyyMMdd, the text, and a running sequence number.
        /// </summary>
        private void InsertarLog(string codConcepto, DateTime fechaIni, DateTime fechaFin, string cadena)
        {
            // iLog is incremented before the insert, so each row of this evaluator gets a sequence
            // number one higher than the previous row.
            iLog++;
            // Single quotes in the concept and the text are doubled so they stay inside the SQL
            // string literals. A null value is formatted as an empty string, giving ''.
            Motor.EjecutarNoQuery(string.Format("INSERT INTO CONCEPTOLOGDET VALUES ({0}, '{1}', '{2:yyyyMMdd}', '{3:yyyyMMdd}', '{4}', {5})",
                Motor.Sql.ConvNumber(dNumVinculacion.ToString()),
                codConcepto == null ? null : codConcepto.Replace("'", "''"), fechaIni, fechaFin,
                cadena == null ? null : cadena.Replace("'", "''"), Motor.Sql.ConvNumber(iLog.ToString())));
        }        

        /// <summary>
        /// Returns the calendar vacation days accrued between the start of the current vacation
        /// period and FechaFin. Full years count DIAS each, and the remaining months and days count
        /// pro rata. The result is zero when bLiqDef is set.
        /// </summary>
        private decimal DiasCorrientesVacaciones(DateTime FechaFin)
        {
            // When bLiqDef is true the method returns zero at the end and caches nothing.
            if (!bLiqDef)
            {
                // The key is built from the original FechaFin, before any swap below, so calls
                // with the same argument find the cached result.
                string key = string.Format("pvacns({0})", FechaFin);
                if (this.CacheFunciones.ContainsKey(key)) return (decimal)this.CacheFunciones[key];

                decimal dDias = 0M;
                bool bModificado = false;
                // The first row of the vacation parameters supplies DIAS, the days per full year,
                // and TIEMDIVISIONDIASPER, the divisor that gives the days per month. An empty
                // table makes Rows[0] throw.
                DataRow drParVac = bdLiq.ObtenerParametrosVacaciones().Rows[0];                

                DateTime dtFechaInicioUltimasVac;
                // The start date depends on whether vacation-right rows exist for this link. If
                // they do, it comes from the vacation info or the historic vacations. If none
                // exist, it is the company entry date.
                if (decimal.Parse(Motor.LeerEscalar("SELECT COUNT(*) FROM VACACIONESDERECHO_TCL WHERE NUMVINCULACION=" + dNumVinculacion.ToString(), 0).ToString()) > decimal.Zero)
                {
                    DataTable dtInfo = bdLiq.ObtenerInfoVacaciones();

                    if (dtInfo.Rows.Count > 0)
                    {
                        DataRow drInfo = dtInfo.Rows[0];
                        // An empty FECHAFIN in the first info row means no usable end date, so the
                        // historic vacation date is used and no days are carried over.
                        if (drInfo["FECHAFIN"].ToString() == "")
                        {
                            dtFechaInicioUltimasVac = bdLiq.ObtenerInfoVacacionesHistoricas();
                        }
                        else
                        {
                            dtFechaInicioUltimasVac = DateTime.Parse(drInfo["FECHAFIN"].ToString());
                            if (drInfo["DIAS"].ToString() != "")
                            {
                                // Days recorded in the info row are the starting balance, and the
                                // accrual below is added to them.
                                dDias = decimal.Parse(drInfo["DIAS"].ToString());
                            }
                        }
                    }
                    else
                    {
                        dtFechaInicioUltimasVac = bdLiq.ObtenerInfoVacacionesHistoricas();
                    }
                }
                else
                {
                    // With no vacation-right rows, accrual starts at the entry date read from
                    // VINCULACION_TPP.
                    dtFechaInicioUltimasVac = DateTime.Parse(Motor.LeerEscalar("SELECT V.FECHAINGRESOEMPRESA FROM VINCULACION_TPP V WHERE V.NUMVINCULACION=" + dNumVinculacion.ToString(), DateTime.MinValue).ToString());
                }

                DateTime dtFechaCorteTemp = DateTime.MinValue;
                string sTipoResta = "YYYY";

                // If the start date is not before FechaFin, the two dates are swapped so the loop
                // can always count forward. bModificado records the swap so the sign can be
                // flipped afterwards.
                if (dtFechaInicioUltimasVac < FechaFin)
                    dtFechaCorteTemp = dtFechaInicioUltimasVac;
                else
                {
                    dtFechaCorteTemp = FechaFin;
                    FechaFin = dtFechaInicioUltimasVac;
                    bModificado = true;
                }

                // Example: DIAS 15, divisor 12, start 2020-01-10, end 2021-03-25. One full year
                // adds 15 and moves to 2021-01-10. Two full months add 1.25 each and move to
                // 2021-03-10. The remaining 15 days add 15 × 1.25 / 30 = 0.625, for a total of
                // 18.125.
                while (dtFechaCorteTemp < FechaFin)
                {
                    if (sTipoResta.Equals("YYYY"))
                    {
                        if (dtFechaCorteTemp.AddYears(1) < FechaFin)
                        {
                            dDias += Decimal.Parse(drParVac["DIAS"].ToString());
                            dtFechaCorteTemp = dtFechaCorteTemp.AddYears(1);
                        }
                        else
                        {
                            // A year is added only if it ends strictly before FechaFin. Otherwise
                            // counting switches to months for the rest of the range.
                            sTipoResta = "MM";
                        }
                    }
                    else if (sTipoResta.Equals("MM"))
                    {
                        if (dtFechaCorteTemp.AddMonths(1) < FechaFin)
                        {
                            dDias += decimal.Parse(drParVac["DIAS"].ToString()) / decimal.Parse(drParVac["TIEMDIVISIONDIASPER"].ToString());
                            dtFechaCorteTemp = dtFechaCorteTemp.AddMonths(1);
                        }
                        else
                        {
                            // The leftover days after the last full month are valued at a 30-day
                            // month. The loop then stops without moving dtFechaCorteTemp.
                            dDias += decimal.Parse((FechaFin - dtFechaCorteTemp).TotalDays.ToString()) * (decimal.Parse(drParVac["DIAS"].ToString()) / decimal.Parse(drParVac["TIEMDIVISIONDIASPER"].ToString())) / 30;
                            break;
                        }
                    }
                }

                // Every counting step stops short of FechaFin, so after a swap the dates differ
                // unless both were equal from the start. The sign therefore flips whenever
                // FechaFin was before the start date, and stays positive when the two dates were
                // equal.
                if (bModificado && dtFechaCorteTemp != FechaFin)
                    dDias *= -1;

                // Add throws on a duplicate key, which the ContainsKey check above prevents.
                this.CacheFunciones.Add(key, dDias);
                return dDias;
            }

            return decimal.Zero;
        }

        /// <summary>
        /// Extends the calendar vacation days by the days that bdLiq.DiasCalendario reports inside
        /// the vacation window, repeating until a newly added window reports none. The result is
        /// zero when bLiqDef is set.
        /// </summary>
        public decimal DiasHabilesVacaciones(DateTime FechaFin)
        {
            if (!bLiqDef)
            {
                string key = string.Format("cvacld({0})", FechaFin);
                if (this.CacheFunciones.ContainsKey(key)) return (decimal)this.CacheFunciones[key];

                decimal dDias = 0M;                
                DateTime dtFechaInicioUltimasVac;
                DateTime dtFechaCorteTemp;
                if (decimal.Parse(Motor.LeerEscalar("SELECT COUNT(*) FROM VACACIONESDERECHO_TCL WHERE NUMVINCULACION=" + dNumVinculacion.ToString(), 0).ToString()) > decimal.Zero)
                {
                    DataTable dtInfo = bdLiq.ObtenerInfoVacaciones();

                    if (dtInfo.Rows.Count > 0)
                    {
                        DataRow drInfo = dtInfo.Rows[0];
                        if (drInfo["FECHAFIN"].ToString() == "")
                        {
                            dtFechaInicioUltimasVac = bdLiq.ObtenerInfoVacacionesHistoricas();
                        }
                        else
                        {
                            dtFechaInicioUltimasVac = DateTime.Parse(drInfo["FECHAFIN"].ToString());
                            if (drInfo["DIAS"].ToString() != "")
                            {
                                dDias = decimal.Parse(drInfo["DIAS"].ToString());
                            }
                        }
                    }
                    else
                    {
                        dtFechaInicioUltimasVac = bdLiq.ObtenerInfoVacacionesHistoricas();
                    }
                }
                else
                {
                    dtFechaInicioUltimasVac = DateTime.Parse(Motor.LeerEscalar("SELECT V.FECHAINGRESOEMPRESA FROM VINCULACION_TPP V WHERE V.NUMVINCULACION=" + dNumVinculacion.ToString(), DateTime.MinValue).ToString());
                }

                dtFechaCorteTemp = dtFechaInicioUltimasVac;

                // The days read from the info row above are replaced here by the calendar-day
                // result of DiasCorrientesVacaciones. That method is called with the unswapped
                // FechaFin and shares its cache.
                dDias = DiasCorrientesVacaciones(FechaFin);

                if (dtFechaInicioUltimasVac < FechaFin)
                    dtFechaCorteTemp = dtFechaInicioUltimasVac;
                else
                {
                    dtFechaCorteTemp = FechaFin;
                    FechaFin = dtFechaInicioUltimasVac;
                }
                
                // Whatever the swap chose, the window starts the day after the later of the two
                // dates, and FechaFin becomes that later date.
                dtFechaCorteTemp = FechaFin;
                dtFechaCorteTemp = dtFechaCorteTemp.AddDays(1); // Desde este dia se tienen en cuenta para el siguiente vacacionado..
                // The day count is rounded away from zero before it is added to the window end.
                // For example, 18.5 days gives 19 and 18.125 gives 18.
                FechaFin = FechaFin.AddDays(Math.Round(Convert.ToDouble(dDias), MidpointRounding.AwayFromZero));                 

                //mientras haya festivos sigo sumando
                decimal festivos = bdLiq.DiasCalendario(dtFechaCorteTemp, FechaFin);

                // Each pass counts the days in the current window. If there are any, it adds them
                // to the total and moves the window to start the day after the old end, lengthened
                // by that count. The loop ends when a window holds none. The first pass recounts
                // the same window that was counted just above.
                while (festivos > decimal.Zero)
                {
                    festivos = bdLiq.DiasCalendario(dtFechaCorteTemp, FechaFin);
                    if (festivos > decimal.Zero)
                    {
                        dDias += festivos;
                        dtFechaCorteTemp = FechaFin;
                        dtFechaCorteTemp = dtFechaCorteTemp.AddDays(1);
                        FechaFin = FechaFin.AddDays(Convert.ToDouble(festivos));
                    }
                }

                this.CacheFunciones.Add(key, dDias);
                return dDias;
            }

            return decimal.Zero;
        }

        /// <summary>
        /// Returns the date of the concept's last payment. It uses the date of this liquidation's
        /// formula result when the formula has a value, and otherwise the date stored up to
        /// FechaCorte.
        /// </summary>
        private DateTime FechaUltimoPago(string CodConcepto, DateTime FechaCorte)
        {
            DateTime res;

            // The key holds only the concept code, so the first result for a concept is returned
            // whatever FechaCorte later calls pass.
            string key = "fechaultimopago(" + CodConcepto;
            if (CacheFunciones.ContainsKey(key))
                return (DateTime)CacheFunciones[key];

            if (FormulaConValor(CodConcepto))
                res = Formula(CodConcepto).Fecha;
            else
                res = bdLiq.FechaUltimoPago(CodConcepto, FechaCorte);

            CacheFunciones.Add(key, res);
            return res;
        }

        private DateTime FechaUltimoPago(string CodConcepto)
        {
            return FechaUltimoPago(CodConcepto, dtFechaCorte);
        }

        /// <summary>
        /// Returns the yearly average of concept SLRIO for the year of the last payroll, or zero
        /// when that payroll date equals the entry date dtFechaIngreso.
        /// </summary>
        private decimal SalarioPromedio()
        {
            decimal dRes;
            DateTime dtFechaUltimaNomina;

            string key = "salariopromedio";
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            dtFechaUltimaNomina = bdLiq.FechaUltimaNomina();
            if (dtFechaUltimaNomina == dtFechaIngreso)
                dRes = 0;
            else
                dRes = bdLiq.PromedioAnualConcepto("SLRIO", dtFechaUltimaNomina.Year);

            CacheFunciones.Add(key, dRes);
            return dRes;
        }

        /// <summary>
        /// Reads the concept's value for the given month and year from records in state "H".
        /// ValorMesH(string, int, int) makes the same call but caches under its own key.
        /// </summary>
        private decimal ValorConcepto(string CodConcepto, int Mes, int Year)
        {
            decimal dRes;

            string key = string.Format("valorconcepto({0},{1},{2})", CodConcepto, Mes, Year);
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            dRes = bdLiq.ValorMes(CodConcepto, Year, Mes, "H");

            CacheFunciones.Add(key, dRes);
            return dRes;
        }

        /// <summary>
        /// Returns the concept's month value up to dtFechaCorte, plus this liquidation's formula
        /// value when another concept already calculated it, with adjustments for the retroactive,
        /// Prima and incapacity processes.
        /// </summary>
        private decimal ValorMes(string CodConcepto)
        {
            bool bEliminar = false;
            decimal dRes;

            // The key uses the month of dtFechaIniLiq, while the database value is read up to
            // dtFechaCorte.
            string key = string.Format("valormes({0},{1})", CodConcepto, this.dtFechaIniLiq.Month);
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            dRes = bdLiq.ValorMes(CodConcepto, dtFechaCorte);

            // The concept being evaluated never adds its own formula value. Another concept whose
            // formula exists but is not calculated yet throws, so formula priority must place it
            // earlier.
            if (CodConcepto != sCodConcepto)
                if (FormulaExiste(CodConcepto))
                    if (FormulaCalculada(CodConcepto))
                    {
                        dRes += FormulaValor(CodConcepto);
                        bEliminar = true;
                    }
                    else
                        throw new ApplicationException("Error en ValorMes: Concepto debe ser calculado con anterioridad ->" + CodConcepto);

            // In retroactive and Prima processes, the historic formula value is subtracted and the
            // partial value is added, so the result replaces the amount already paid with the
            // recalculated one.
            if (iCodProceso == enumProcesoL.Retroactivos || iCodProceso == enumProcesoL.RetroactivosParciales || iCodProceso == enumProcesoL.Prima)
                dRes = (dRes - FormulaValorHist(CodConcepto)) + ValorParcial(CodConcepto);

            // In the incapacity process, the CS_DIASL concept always reads as zero.
            if ((iCodProceso == enumProcesoL.Incapacidades) && (CodConcepto.Equals(CS_DIASL)))
                dRes = 0;

            // The result is cached only when a formula value was added. Otherwise every call
            // queries bdLiq again.
            if (bEliminar)
                CacheFunciones.Add(key, dRes);
            return dRes;
        }

        /// <summary>
        /// Follows the same steps as ValorMes, but its database value comes from
        /// bdLiq.ValorMesIndep.
        /// </summary>
        private decimal ValorMesIndep(string CodConcepto)
        {
            bool bEliminar = false;
            decimal dRes;

            // Own key format, so values cached by ValorMes and by this method stay apart.
            string key = string.Format("valormesindep({0},{1})", CodConcepto, this.dtFechaIniLiq.Month);
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            dRes = bdLiq.ValorMesIndep(CodConcepto, dtFechaCorte);

            if (CodConcepto != sCodConcepto)
                if (FormulaExiste(CodConcepto))
                    if (FormulaCalculada(CodConcepto))
                    {
                        dRes += FormulaValor(CodConcepto);
                        bEliminar = true;
                    }
                    else
                        throw new ApplicationException("Error en ValorMes: Concepto debe ser calculado con anterioridad ->" + CodConcepto);

            if (iCodProceso == enumProcesoL.Retroactivos || iCodProceso == enumProcesoL.RetroactivosParciales || iCodProceso == enumProcesoL.Prima)
                dRes = (dRes - FormulaValorHist(CodConcepto)) + ValorParcial(CodConcepto);

            if ((iCodProceso == enumProcesoL.Incapacidades) && (CodConcepto.Equals(CS_DIASL)))
                dRes = 0;

            if (bEliminar)
                CacheFunciones.Add(key, dRes);
            return dRes;
        }

        /// <summary>
        /// Reads the suspended periodic novelty value for this link without caching it.
        /// </summary>
        private decimal NovPeriodicaSuspendida()
        {
            return bdLiq.ValorNovPeriodicaSuspendida(dNumVinculacion);
        }

        /// <summary>
        /// Returns the concept's value in the current payroll, or in the historic payroll for
        /// retroactive and Prima processes, plus this liquidation's formula result for any concept
        /// other than the one being evaluated.
        /// </summary>
        private decimal ValorMesLiq(string CodConcepto)
        {
            decimal dRes;
            bool bCondicion;

            string key = string.Format("valormesliq({0},{1})", CodConcepto, this.dtFechaIniLiq.Month);
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            // bCondicion selects the historic payroll code and subtracts historic formula values.
            bCondicion = iCodProceso == enumProcesoL.Retroactivos || iCodProceso == enumProcesoL.RetroactivosParciales || iCodProceso == enumProcesoL.Prima;

            if (CodConcepto != sCodConcepto)
            {
                // Only the first six characters of the payroll code are passed. A code shorter
                // than six characters makes Substring throw.
                if (bCondicion)
                    dRes = bdLiq.ValorNomina(CodConcepto, sCodNominaHist.Substring(0, 6), dtFechaFinLiq);
                else
                    dRes = bdLiq.ValorNomina(CodConcepto, sCodNomina.Substring(0, 6));

                // Unlike ValorMes, this throws for any other concept not yet calculated, even one
                // without a formula. Only this branch caches its result.
                if (FormulaCalculada(CodConcepto))
                {
                    if (bCondicion)
                        dRes += FormulaValor(CodConcepto) - FormulaValorHist(CodConcepto);
                    else
                        dRes += FormulaValor(CodConcepto);

                    CacheFunciones.Add(key, dRes);
                }
                else
                    throw new ApplicationException("Error en ValorMes: Concepto debe ser calculado con anterioridad ->" + CodConcepto);
            }
            else
            {
                // For the concept being evaluated, the historic read ends the day before
                // dtFechaFinLiq, and the result is not cached.
                if (bCondicion)
                    dRes = bdLiq.ValorNomina(CodConcepto, sCodNominaHist.Substring(0, 6), dtFechaFinLiq.AddDays(-1));
                else
                    dRes = bdLiq.ValorNomina(CodConcepto, sCodNomina.Substring(0, 6));
            }

            return dRes;
        }

        /// <summary>
        /// Follows the same steps as ValorMes, with the database value taken from
        /// bdLiq.ValorMesEmpleado.
        /// </summary>
        private decimal ValorMesEmpleado(string CodConcepto)
        {
            bool bEliminar = false;
            decimal dRes;

            string key = string.Format("valormesempleado({0},{1})", CodConcepto, this.dtFechaIniLiq.Month);
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            dRes = bdLiq.ValorMesEmpleado(CodConcepto, dtFechaCorte);

            if (CodConcepto != sCodConcepto)
                if (FormulaExiste(CodConcepto))
                    if (FormulaCalculada(CodConcepto))
                    {
                        dRes += FormulaValor(CodConcepto);
                        bEliminar = true;
                    }
                    else
                        throw new ApplicationException("Error en ValorMesEmpleado: Concepto debe ser calculado con anterioridad ->" + CodConcepto);

            if (iCodProceso == enumProcesoL.Retroactivos || iCodProceso == enumProcesoL.RetroactivosParciales || iCodProceso == enumProcesoL.Prima)
                dRes = (dRes - FormulaValorHist(CodConcepto)) + ValorParcial(CodConcepto);

            if ((iCodProceso == enumProcesoL.Incapacidades) && (CodConcepto.Equals(CS_DIASL)))
                dRes = 0;

            if (bEliminar)
                CacheFunciones.Add(key, dRes);
            return dRes;
        }

        /// <summary>
        /// Works like ValorMesLiq, but it filters the payroll values by Procedencia, which is also
        /// part of the cache key.
        /// </summary>
        private decimal ValorMesLiqProcedencia(string CodConcepto, decimal Procedencia)
        {
            decimal dRes;
            bool bCondicion;

            string key = string.Format("valormesliqprocedencia({0},{1},{2})", CodConcepto, this.dtFechaIniLiq.Month, Procedencia);
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            bCondicion = iCodProceso == enumProcesoL.Retroactivos || iCodProceso == enumProcesoL.RetroactivosParciales || iCodProceso == enumProcesoL.Prima;

            if (CodConcepto != sCodConcepto)
            {
                if (bCondicion)
                    dRes = bdLiq.ValorNominaProcedenciaFecha(CodConcepto, sCodNominaHist.Substring(0, 6), dtFechaFinLiq, Procedencia);
                else
                    dRes = bdLiq.ValorNominaProcedencia(CodConcepto, sCodNomina.Substring(0, 6), Procedencia);

                if (FormulaCalculada(CodConcepto))
                {
                    if (bCondicion)
                        dRes += FormulaValor(CodConcepto) - FormulaValorHist(CodConcepto);
                    else
                        dRes += FormulaValor(CodConcepto);

                    CacheFunciones.Add(key, dRes);
                }
                else
                    throw new ApplicationException("Error en ValorMes: Concepto debe ser calculado con anterioridad ->" + CodConcepto);
            }
            else
            {
                if (bCondicion)
                    dRes = bdLiq.ValorNominaProcedenciaFecha(CodConcepto, sCodNominaHist.Substring(0, 6), dtFechaFinLiq.AddDays(-1), Procedencia);
                else
                    dRes = bdLiq.ValorNominaProcedencia(CodConcepto, sCodNomina.Substring(0, 6), Procedencia);
            }

            return dRes;
        }

        /// <summary>
        /// Returns PeriodoCumplidoFecha up to dtFechaFinLiq as a decimal. The result is 1 or 0, or
        /// in retroactive and Prima processes a count of historic records.
        /// </summary>
        private decimal PeriodoCumplido(string CodConcepto, int NumDias)
        {
            return PeriodoCumplidoFecha(CodConcepto, NumDias, dtFechaFinLiq);
        }

        /// <summary>
        /// Tells whether the NumDias period since the concept's last payment ends inside the
        /// liquidation, returning 1 if it does and 0 if not.
        /// </summary>
        private int PeriodoCumplidoFecha(string CodConcepto, int NumDias, DateTime FechaHasta)
        {
            int iRes;
            DateTime dtUltimoPago;
            DateTime dtCalcFin;
            DateTime dtFechaHasta;            

            string key = string.Format("PeriodoCumplido({0}, {1}, {2})", CodConcepto, NumDias, FechaHasta);
            if (CacheFunciones.ContainsKey(key))
                return (int)CacheFunciones[key];

            // In retroactive and Prima processes, the result is the number of historic records of
            // the concept between dtFechaIniLiq and FechaHasta, not a 0 or 1 flag.
            if (iCodProceso == enumProcesoL.Retroactivos || iCodProceso == enumProcesoL.RetroactivosParciales || iCodProceso == enumProcesoL.Prima)
                iRes = (int)bdLiq.RegistrosHistoricos(CodConcepto, dtFechaIniLiq, FechaHasta);
            else
            {
                dtUltimoPago = FechaUltimoPago(CodConcepto);

                // If the last payment plus NumDias, counted by Fecha.SumaDias30, falls after
                // FechaHasta, the period is not complete.
                if (Fecha.SumaDias30(dtUltimoPago, NumDias) > FechaHasta)
                    iRes = 0;
                else
                {
                    dtCalcFin = CalcularFechaFin(dtUltimoPago, NumDias);
                    dtFechaHasta = Fecha.SiguienteDiaPeriodoCumplido(dtCalcFin);

                    if (dtFechaHasta >= dtFechaIniLiq && dtFechaHasta <= FechaHasta)
                    {
                        // The day after the period's end is stored in dtFechaConcepto only on this
                        // uncached path. A later cached call returns 1 without setting it again.
                        dtFechaConcepto = dtFechaHasta;
                        iRes = 1;
                    }
                    else
                        iRes = 0;
                }
            }

            CacheFunciones.Add(key, iRes);
            return iRes;
        }

        /// <summary>
        /// Returns this liquidation's formula value when the formula has one, and otherwise the
        /// current value summed by bdLiq.
        /// </summary>
        private decimal ValorActual(string CodConcepto)
        {
            decimal dRes;

            string key = string.Format("ValorActual({0})", CodConcepto);
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            if (FormulaConValor(CodConcepto))
                dRes = FormulaValor(CodConcepto);
            else
                dRes = bdLiq.SumaValorActual(CodConcepto);

            CacheFunciones.Add(key, dRes);
            return dRes;
        }

        /// <summary>
        /// Returns the basic salary in force on Fecha, cached per date. BasicoEncargo below follows
        /// the same pattern for the encargo basic.
        /// </summary>
        private decimal BasicoFecha(DateTime Fecha)
        {
            decimal dRes;

            string key = string.Format("BasicoFecha({0})", Fecha);
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            dRes = bdLiq.BasicoFecha(Fecha);

            CacheFunciones.Add(key, dRes);
            return dRes;
        }

        private decimal BasicoEncargo(DateTime Fecha)
        {
            decimal dRes;

            string key = string.Format("BasicoEncargo({0})", Fecha);
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            dRes = bdLiq.BasicoEncargo(Fecha);

            CacheFunciones.Add(key, dRes);
            return dRes;
        }

        /// <summary>
        /// Reads the risk percentage in force at dtFechaIniLiq. The fixed key means it is read once
        /// per cache.
        /// </summary>
        private decimal PorcArp()
        {
            decimal dRes;

            string key = string.Format("PorcArp()");
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            dRes = bdLiq.PorcRiesgo(dtFechaIniLiq);

            CacheFunciones.Add(key, dRes);
            return dRes;
        }

        /// <summary>
        /// Returns the last paid value of the concept. A calculated formula value of the current
        /// liquidation takes precedence, and the value stored up to dtFechaCorte is used otherwise.
        /// </summary>
        private decimal ValorUltimoPago(string CodConcepto)
        {
            decimal dRes;

            string key = string.Format("ValorUltimoPago({0})", CodConcepto);
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            dRes = 0;
            if (CodConcepto != sCodConcepto)
            {
                if (FormulaExiste(CodConcepto))
                    if (FormulaCalculada(CodConcepto))
                        dRes = FormulaValor(CodConcepto);
                    else
                        throw new ApplicationException("Error en ValorUltimoPago: No se puede verificar el valor del concepto en liquidacion actual. Revise prioridad de " + CodConcepto);
            }

            // A zero formula result is treated like no result, so the stored last payment is read
            // instead.
            if (dRes == 0)
                dRes = bdLiq.ValorUltimoPago(CodConcepto, dtFechaCorte);

            CacheFunciones.Add(key, dRes);
            return dRes;
        }

        /// <summary>
        /// Differs from ValorUltimoPago only in that the formula value is used just when the
        /// liquidation ends on or before dtFechaCorte.
        /// </summary>
        private decimal ValorUltimoPagoLiq(string CodConcepto)
        {
            decimal dRes;

            string key = string.Format("ValorUltimoPagoLiq({0})", CodConcepto);
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            dRes = 0;
            if (CodConcepto != sCodConcepto)
            {
                // When dtFechaFinLiq is after dtFechaCorte, formula checks are skipped and no
                // exception can arise. The stored value is read directly.
                if (dtFechaFinLiq <= dtFechaCorte)
                    if (FormulaExiste(CodConcepto))
                        if (FormulaCalculada(CodConcepto))
                            dRes = FormulaValor(CodConcepto);
                        else
                            throw new ApplicationException("Error en ValorUltimoPago: No se puede verificar el valor del concepto en liquidacion actual. Revise prioridad de " + CodConcepto);
            }

            if (dRes == 0)
                dRes = bdLiq.ValorUltimoPago(CodConcepto, dtFechaCorte);

            CacheFunciones.Add(key, dRes);
            return dRes;
        }

        /// <summary>
        /// Works like ValorUltimoPagoLiq, but the stored lookup only considers payments from
        /// FechaDesde to dtFechaCorte.
        /// </summary>
        private decimal ValorUltimoPagoDesde(string CodConcepto, DateTime FechaDesde)
        {
            decimal dRes;

            string key = string.Format("ValorUltimoPagoDesde({0},{1})", CodConcepto, FechaDesde);
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            dRes = 0;
            if (CodConcepto != sCodConcepto)
            {
                if (dtFechaFinLiq <= dtFechaCorte)
                    if (FormulaExiste(CodConcepto))
                        if (FormulaCalculada(CodConcepto))
                            dRes = FormulaValor(CodConcepto);
                        else
                            throw new ApplicationException("Error en ValorUltimoPago: No se puede verificar el valor del concepto en liquidacion actual. Revise prioridad de " + CodConcepto);
            }

            if (dRes == 0)
                dRes = bdLiq.ValorUltimoPagoDesde(CodConcepto, FechaDesde, dtFechaCorte);

            CacheFunciones.Add(key, dRes);
            return dRes;
        }

        /// <summary>
        /// Sums, in state "H", the concept's values on its last payment date between entry and
        /// dtFechaCorte.
        /// </summary>
        private decimal UltimoPagoHist(string CodConcepto)
        {
            decimal dRes;

            string key = string.Format("UltimoPagoHistorico({0})", CodConcepto);
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            // When this is a partial process inside a retroactive main process, the local
            // UltimoPagoEstado is used. Otherwise the bdLiq version is called directly.
            if (EsProcesoParcial && EsProcesoRetroactivos(ProcesoPrincipal.Proceso))
                dRes = UltimoPagoEstado(CodConcepto, dtFechaIngreso, dtFechaCorte, "H");
            else
                dRes = bdLiq.UltimoPagoEstado(CodConcepto, dtFechaIngreso, dtFechaCorte, "H");

            CacheFunciones.Add(key, dRes);
            return dRes;
        }

        /// <summary>
        /// Finds the concept's last payment date in any state (the "%" pattern) between FechaDesde
        /// and FechaCorte, then sums the concept's values on that date in Estado.
        /// </summary>
        public decimal UltimoPagoEstado(string CodConcepto, DateTime FechaDesde, DateTime FechaCorte, string Estado)
        {
            // FechaDesde is raised to the entry date, so no payment before entry is considered.
            if (FechaDesde < dtFechaIngreso)
                FechaDesde = dtFechaIngreso;

            DateTime FechaUltimoPago = bdLiq.FechaUltimoPago(CodConcepto, FechaDesde, FechaCorte, "%");
            return bdLiq.SumaValorFechaEstadoLiquidacion(CodConcepto, FechaUltimoPago, Estado);
        }

        /// <summary>
        /// Returns the cost centre code in force on Fecha. Ciudad below reads the city at
        /// dtFechaFinLiq under a single fixed key.
        /// </summary>
        private string CentroCosto(DateTime Fecha)
        {
            string sRes;

            string key = string.Format("CentroCosto({0})", Fecha);
            if (CacheFunciones.ContainsKey(key))
                return (string)CacheFunciones[key];

            sRes = bdLiq.CentroCostoFecha(Fecha);

            CacheFunciones.Add(key, sRes);
            return sRes;
        }

        private decimal Ciudad()
        {
            decimal dRes;

            string key = "ciudad()";
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            dRes = bdLiq.CiudadFecha(dtFechaFinLiq);

            CacheFunciones.Add(key, dRes);
            return dRes;
        }

        /// <summary>
        /// Returns the withholding percentage for Base at dtFechaFinFrec. ValorTablaRteFte below
        /// reads the withholding table value at dtFechaFinLiq.
        /// </summary>
        private decimal PorcRteFte(decimal Base)
        {
            decimal dRes;

            string key = string.Format("PorcRteFte({0})", Base);
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            dRes = bdLiq.PorcRteFte(dtFechaFinFrec, Base);

            CacheFunciones.Add(key, dRes);
            return dRes;
        }

        private decimal ValorTablaRteFte(decimal Base)
        {
            decimal dRes;

            string key = string.Format("ValorTablaRteFte({0})", Base);
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            dRes = bdLiq.ValorTablaRetencion(dtFechaFinLiq, Base);

            CacheFunciones.Add(key, dRes);
            return dRes;
        }

        /// <summary>
        /// Counts the complete months in the last MesesAtras months up to dtFechaCorte, taking the
        /// DNLAB formula value into account.
        /// </summary>
        private decimal MesesCompletos(int MesesAtras)
        {
            decimal dRes;

            dRes = 0;

            string key = string.Format("MesesCompletos({0})", MesesAtras);
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            // If a DNLAB formula exists, it must already be calculated and its value is passed
            // along. Without one, zero is passed, except in ProcesoParcial, which throws.
            if (FormulaExiste(CS_DNLAB))
            {
                if (FormulaCalculada(CS_DNLAB))
                    dRes = bdLiq.MesesCompletos(MesesAtras, dtFechaCorte, FormulaValor(CS_DNLAB));
                else
                    throw new ApplicationException("Error en MesesCompletos. Revise prioridad de DNLAB");
            }
            else if (iCodProceso != enumProcesoL.ProcesoParcial)
                dRes = bdLiq.MesesCompletos(MesesAtras, dtFechaCorte, 0);
            else
                throw new ApplicationException("Error en MesesCompletos. Revise prioridad de DNLAB");

            CacheFunciones.Add(key, dRes);
            return dRes;
        }

        /// <summary>
        /// Reads the fund of type TipoFondo in force at dtFechaIniLiq.
        /// </summary>
        private decimal Fondo(int TipoFondo)
        {
            decimal dRes;

            string key = string.Format("Fondo({0})", TipoFondo);
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            dRes = bdLiq.Fondo(TipoFondo, dtFechaIniLiq);

            CacheFunciones.Add(key, dRes);
            return dRes;
        }

        /// <summary>
        /// Looks up the value that range table Clave gives for Valor on Fecha.
        /// </summary>
        private decimal Rango(string Clave, decimal Valor, DateTime Fecha)
        {
            decimal dRes;

            string key = string.Format("Rango({0},{1},{2})", Clave, Valor, Fecha);
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            dRes = bdLiq.Rango(Clave, Valor, Fecha);

            CacheFunciones.Add(key, dRes);
            return dRes;
        }

        /// <summary>
        /// Reads the concept's "H" value for the month that lies MesesAtras months before
        /// FechaCorte. Fecha.MesesAtras receives the entry date too.
        /// </summary>
        private decimal ValorMesH(string CodConcepto, DateTime FechaCorte, int MesesAtras)
        {
            decimal dRes;

            string key = string.Format("ValorMesH({0},{1},{2})", CodConcepto, FechaCorte, MesesAtras);
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            DateTime dtFechaMes = Fecha.MesesAtras(FechaCorte, MesesAtras, dtFechaIngreso);
            dRes = bdLiq.ValorMes(CodConcepto, dtFechaMes, "H");

            CacheFunciones.Add(key, dRes);
            return dRes;
        }

        /// <summary>
        /// Its key uses the same "ValorMesH" prefix as the other overload, but month and year where
        /// the other has a date and a month count.
        /// </summary>
        private decimal ValorMesH(string CodConcepto, int Mes, int Year)
        {
            decimal dRes;

            string key = string.Format("ValorMesH({0},{1},{2})", CodConcepto, Mes, Year);
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            dRes = bdLiq.ValorMes(CodConcepto, Year, Mes, "H");

            CacheFunciones.Add(key, dRes);
            return dRes;
        }

        /// <summary>
        /// Sums the concept's stored values between the two dates, plus the current formula value
        /// when the range covers the liquidation end.
        /// </summary>
        private decimal SumaF(string CodConcepto, DateTime FechaIni, DateTime FechaFin)
        {
            decimal dRes;

            string key = string.Format("SumaF({0},{1},{2})", CodConcepto, FechaIni, FechaFin);
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            dRes = bdLiq.ValorFechas(CodConcepto, FechaIni, FechaFin);

            // Example: range 2024-01-01 to 2024-01-31 with dtFechaFinLiq on 2024-01-31 adds the
            // formula value. If the range ends on 2024-01-30, it is not added.
            if (FormulaConValor(CodConcepto))
                if (FechaIni <= dtFechaFinLiq && FechaFin >= dtFechaFinLiq)
                    dRes += FormulaValor(CodConcepto);

            CacheFunciones.Add(key, dRes);
            return dRes;
        }

        /// <summary>
        /// Returns the collection's concept codes as a quoted, comma-separated list. The list is
        /// cached in htColeccionConcepto and not in CacheFunciones.
        /// </summary>
        private string CargarColeccionConcepto(string CodColeccion)
        {
            if (!htColeccionConcepto.ContainsKey(CodColeccion))
            {
                bdLiq.CargarColeccionConcepto(CodColeccion);
                LiquidacionDs.ColeccionConceptoDataTable dtColeccionConcepto = (LiquidacionDs.ColeccionConceptoDataTable)this.bdLiq.dsLiquidacion.Tables["ColeccionConcepto"];
                string res = "";
                for (int i = 0; i < dtColeccionConcepto.Rows.Count; i++)
                {
                    // Codes A and B give 'A','B'. A collection with no rows gives an empty string.
                    res += "'" + (string)dtColeccionConcepto[i]["CodConcepto"] + "'";
                    if (i < dtColeccionConcepto.Rows.Count - 1)
                        res += ",";
                }

                htColeccionConcepto.Add(CodColeccion, res);
                return res;
            }
            else
                return (string)htColeccionConcepto[CodColeccion];
        }

        /// <summary>
        /// Sums the concept's values in state "H" between the two dates, without adding any current
        /// formula value.
        /// </summary>
        private decimal SumaHist(string CodConcepto, DateTime FechaIni, DateTime FechaFin)
        {
            decimal dRes;

            string key = string.Format("SumaHist({0},{1},{2})", CodConcepto, FechaIni, FechaFin);
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            dRes = bdLiq.ValorFechas(CodConcepto, FechaIni, FechaFin, "H");

            CacheFunciones.Add(key, dRes);
            return dRes;
        }

        /// <summary>
        /// Sums basic salaries for a substitute linked to a causante: this employee's BASICO symbol
        /// once, plus the second-causante basic of every linked NUMVINCULACION row.
        /// </summary>
        private decimal SumaValorSustituto()
        {
            decimal iRes;
            iRes = 0;

            decimal cedcausante;
            cedcausante = 0;

            DataTable tablas = new DataTable();

            string key = string.Format("SumaValorSustituto()");
            if (CacheFunciones.ContainsKey(key))
                return (decimal)CacheFunciones[key];

            // A causante code of zero means no causante, and the result is zero.
            cedcausante = bdLiq.ObtenerCodCausante(dNumVinculacion);
            if (!cedcausante.Equals(0M))
            {
                tablas = bdLiq.ObtenerCausanteRefMultiple(cedcausante, dNumVinculacion, dtFechaIniLiq);

                DataRow[] row = tablas.Select();
                // With no matching rows the result stays zero.
                if (row.AsEnumerable().Select(x => x.Field<decimal>("NUMVINCULACION")).Count() > 0)
                {
                    foreach (decimal numvin in row.AsEnumerable().Select(x => x.Field<decimal>("NUMVINCULACION")))
                    {
                        // BASICO is added only while the running total is zero. For example,
                        // BASICO 1000 and linked basics 500 and 700 give 1000 + 500, then + 700, a
                        // total of 2200.
                        iRes += (iRes.Equals(decimal.Zero) ? decimal.Parse(Simbolos["BASICO"].ToString()) : decimal.Zero) + bdLiq.ObtenerBasicoSegundoCausante(numvin);
                    }
                }
                else
                {
                    iRes = 0;
                }
            }
            else
            {
                iRes = 0;
            }

            CacheFunciones.Add(key, iRes);
            return iRes;
        }
        #endregion
    }
}
