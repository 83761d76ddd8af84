/*
 * Computes the BONIPEG indemnity value for the current employee, and caches the result per base
 * concept in _funciones. The BONIPEG salary-history records are walked from newest to oldest. Each
 * one opens a window that reaches back month by month from 2017-01-01 onward until 360 valid days
 * of the base concept are gathered. Each window gets the sum of its BONIPEG values. That sum is
 * spread over calendar years, prorated monthly, adjusted by yearly IPC factors up to the
 * liquidation year, and averaged by days into one figure.
 */
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValorPeriodoFactor_M = FendaNo.Modelo.PE.TO.ValorPeriodoFactor_M_TO;

namespace EvbeLio.PE.Proceso
{
    public partial class LiquidacionPrestacionProcesoPrc : BasePrc
    {
        #region Metodos

        private decimal IndemnizacionBonipeg2(string codConceptoBase)
        {
            string metodo = string.Format("IndemnizacionBonipeg2({0})", codConceptoBase);
            // A repeated call with the same base concept returns the cached value. Every exit
            // below, including the zero results, stores its value under this key first.
            if (_funciones.ContainsKey(metodo)) return (decimal)_funciones[metodo];
            decimal value = 0;

            string codConcepto = "BONIPEG";

            var LST_HISTORIASALARIAL = CargarHistoriaSalarialLocal(_codEmpleado);
            if (LST_HISTORIASALARIAL == null || !LST_HISTORIASALARIAL.Any()) { _funciones.Add(metodo, value); return value; }

            // Fixed lower bound: months are counted back to this date and never before it. It also
            // limits how far ValorPromedioDias looks back.
            DateTime FECHAINI360B2 = new DateTime(2017, 1, 1);
            var fechaMaxHisSal = LST_HISTORIASALARIAL.Max(x => x.FECHAFIN);

            // The base-concept values are read up to the latest history end date. Their FechaIni,
            // Fecha and Dias are what the monthly valid-day count below is built from.
            var LST_VALORESxJORNADA_B2 = ValorPromedioDias(_codEmpleado, codConceptoBase, 12, fechaMaxHisSal, false, FECHAINI360B2, null, LST_HISTORIASALARIAL, null, false, true, null, null, 1);
            if (LST_VALORESxJORNADA_B2 == null || !LST_VALORESxJORNADA_B2.Any()) { _funciones.Add(metodo, value); return value; }
            EscribirLog(string.Format("LISTA DEL CONCEPTO BASE ({0}). FECHAFINLIQUIDACION: {1:yyyy-MM-dd}", codConceptoBase, fechaMaxHisSal), LST_VALORESxJORNADA_B2, true);
            // From here on the history holds only BONIPEG rows. The base list above was built from
            // the full history.
            LST_HISTORIASALARIAL = LST_HISTORIASALARIAL.Where(x => x.CODCONCEPTO == codConcepto).ToList();

            if (LST_HISTORIASALARIAL == null || !LST_HISTORIASALARIAL.Any()) { _funciones.Add(metodo, value); return value; }
            EscribirLog("LISTA DEL CONCEPTO (" + codConcepto + ")", LST_HISTORIASALARIAL.Select(x => new ValorPeriodoFactor_M() { FechaIni = x.FECHAINI, Fecha = x.FECHAFIN, Valor = x.VALOR }).ToList(), true);

            #region Identificar Fracciones de 360 días
            var FRACCIONES360 = new Dictionary<ValorPeriodoFactor_M, List<ValorPeriodoFactor_M>>();
            List<ValorPeriodoFactor_M> FRACCIONERVALORES = new List<ValorPeriodoFactor_M>();
            DateTime? FECHAINIFRACCION = null;
            var fechaMaxBonipeg = LST_HISTORIASALARIAL.Max(x => x.FECHAFIN);
            // Walking newest-first makes each later window end on the day before the previous
            // window's start, so windows do not overlap.
            foreach (var BONIPEG in LST_HISTORIASALARIAL.OrderByDescending(x => x.FECHAFIN))
            {
                var esBONIPEG2018 = (BONIPEG.FECHAFIN.Year == 2018);
               
                // A non-2018 record that ends after the current window start is already inside a
                // window, so it is skipped. Records from 2018 are always processed.
                if (FECHAINIFRACCION != null && !esBONIPEG2018 && FECHAINIFRACCION.Value < BONIPEG.FECHAFIN) continue;

                var FECHAFINFRACCION = FECHAINIFRACCION == null
                    ? fechaMaxBonipeg
                    : FECHAINIFRACCION.Value.AddDays(-1);
                var FECHAFIN = FECHAFINFRACCION;

                int IDENTIFICACION360DIASB2 = 0;
                // Each pass takes one calendar month, from its first day up to FECHAFIN, then
                // moves FECHAFIN to the end of the previous month.
                while (FECHAFIN > FECHAINI360B2)
                {
                    var FRACCIONMES = new ValorPeriodoFactor_M() { Fecha = FECHAFIN, Periodo = 1 };// Tiempo continuo a meses
                    FRACCIONMES.FechaIni = new DateTime(FRACCIONMES.Fecha.Year, FRACCIONMES.Fecha.Month, 1);
                    var DIAS = Fecha.DiferenciaDias(FRACCIONMES.FechaIni, FRACCIONMES.Fecha);

                    // A base value belongs to this month when its end date falls inside the month.
                    var VALORESXFRACCIONMES = LST_VALORESxJORNADA_B2.Where(x => x.Fecha >= FRACCIONMES.FechaIni && x.Fecha <= FRACCIONMES.Fecha).ToList();
                    if (VALORESXFRACCIONMES != null && VALORESXFRACCIONMES.Any())
                    {
                        foreach (var item in VALORESXFRACCIONMES ?? new List<ValorPeriodoFactor_M>())
                        {
                            FRACCIONMES.Dias += item.Dias;
                            // A value that covers exactly this month counts all its days.
                            // Otherwise only the days overlapping the month are counted.
                            if (item.FechaIni == FRACCIONMES.FechaIni && item.Fecha == FRACCIONMES.Fecha)
                                FRACCIONMES.DiasValidos += item.Dias;
                            else
                            {
                                var fechainiCalc = item.FechaIni > FRACCIONMES.FechaIni ? item.FechaIni : FRACCIONMES.FechaIni;
                                var fechafinCalc = item.Fecha < FRACCIONMES.Fecha ? item.Fecha : FRACCIONMES.Fecha;
                                FRACCIONMES.DiasValidos += Fecha.DiferenciaDias(fechainiCalc, fechafinCalc);
                            }
                        }
                    }

                    IDENTIFICACION360DIASB2 += FRACCIONMES.DiasValidos;
                    // Trims the month so the window holds exactly 360 days. For example, 350
                    // accumulated plus 30 gives 380: FechaIni moves forward 20 days through
                    // Fecha.SumaDias30 and DiasValidos drops to 10.
                    if (IDENTIFICACION360DIASB2 > 360)
                    {
                        var diasSobrantes = IDENTIFICACION360DIASB2 - 360;
                        FRACCIONMES.FechaIni = Fecha.SumaDias30(FRACCIONMES.FechaIni, diasSobrantes);
                        FRACCIONMES.DiasValidos = FRACCIONMES.DiasValidos - diasSobrantes;
                    }

                    FRACCIONERVALORES.Add(FRACCIONMES);
                    FECHAFIN = FRACCIONMES.FechaIni.AddDays(-1);
                    // Closes the window. Its start is the earliest month start, its end is
                    // FECHAFINFRACCION, and it is keyed by a new object, so keys never collide.
                    if (IDENTIFICACION360DIASB2 >= 360)
                    {
                        FECHAINIFRACCION = FRACCIONERVALORES.Min(x => x.FechaIni);
                        // Sums the BONIPEG values ending between the window start and this record.
                        // If this record is not from 2018, only years after 2018 are included.
                        var LST_HISTORIASALARIAL_FECHAFRACC2 = LST_HISTORIASALARIAL.Where(x => x.FECHAFIN >= FECHAINIFRACCION && x.FECHAFIN <= BONIPEG.FECHAFIN && (esBONIPEG2018 || x.FECHAFIN.Year > 2018)).ToList();
                        var SALARIOBASEB2 = (LST_HISTORIASALARIAL_FECHAFRACC2 != null ? LST_HISTORIASALARIAL_FECHAFRACC2.Sum(x => x.VALOR) : 0);
                        FRACCIONES360.Add(new ValorPeriodoFactor_M() { FechaIni = FECHAINIFRACCION.Value, Fecha = FECHAFINFRACCION, Valor = SALARIOBASEB2, Periodo = 2 }, FRACCIONERVALORES);
                        FRACCIONERVALORES = new List<ValorPeriodoFactor_M>();
                        break;
                    }
                }

                // When the months run out at 2017-01-01 before reaching 360 days, the partial
                // window is stored the same way.
                if (IDENTIFICACION360DIASB2 < 360 && FRACCIONERVALORES.Any())
                {
                    FECHAINIFRACCION = FRACCIONERVALORES.Min(x => x.FechaIni);
                    var LST_HISTORIASALARIAL_FECHAFRACC2 = LST_HISTORIASALARIAL.Where(x => x.FECHAFIN >= FECHAINIFRACCION && x.FECHAFIN <= BONIPEG.FECHAFIN && (esBONIPEG2018 || x.FECHAFIN.Year > 2018)).ToList();
                    var SALARIOBASEB2 = (LST_HISTORIASALARIAL_FECHAFRACC2 != null ? LST_HISTORIASALARIAL_FECHAFRACC2.Sum(x => x.VALOR) : 0);
                    FRACCIONES360.Add(new ValorPeriodoFactor_M() { FechaIni = FECHAINIFRACCION.Value, Fecha = FECHAFINFRACCION, Valor = SALARIOBASEB2, Periodo = 2 }, FRACCIONERVALORES);
                }
            }
            #endregion

            #region Procesado de VALORESXJORNADA por Periodo

            foreach (var item in FRACCIONES360.OrderBy(x => x.Key.Fecha))
            {
                var ff = item.Value.OrderBy(x => x.Fecha).ToList();
                ff.Add(item.Key);
                EscribirLog("LISTA DEL CONCEPTO. IDENTIFICACION DE FRACCIONES de 360 DIAS (" + codConcepto + ")", ff, true);
            }

            var VALORESxJORNADA = new List<ValorPeriodoFactor_M>();
            decimal VALORCONFPC2 = 0;
            foreach (var item in FRACCIONES360)
            {
                ValorPeriodoFactor_M VALORPROPIO = item.Key;
                FRACCIONERVALORES = item.Value;

                // Each window is split into the calendar years it spans. A year's days are the
                // valid days of the months ending in it.
                for (int PERIODO = VALORPROPIO.FechaIni.Year; PERIODO <= VALORPROPIO.Fecha.Year; PERIODO++)
                {
                    var DIASXPERIODO = FRACCIONERVALORES.Where(x => x.Fecha.Year == PERIODO).Sum(x => x.DiasValidos);

                    decimal VALORCALC2 = VALORPROPIO.Valor;
                    VALORCONFPC2 = VALORCALC2;

                    // A year with no days keeps the whole window value unprorated, but it adds
                    // nothing to the final weighting.
                    if (DIASXPERIODO > 0)
                    {
                        // Example: a value of 1200 with 180 days gives 1200*180/360 = 600, and
                        // 600/12 = 50.
                        VALORCALC2 = ((VALORPROPIO.Valor * DIASXPERIODO) / 360) / 12; //se divide por 12 para convertir a Mensual
                        VALORCONFPC2 = VALORCALC2;
                        // Compounds the monthly value once for every year from PERIODO up to the
                        // year before the liquidation end, using that year's December factor. A
                        // missing table row counts as factor 0.
                        for (int I = PERIODO; I < _fechaFinLiquidacion.Year; I++)
                        {
                            var v = _liquidacionPrestacionProcesoBD.SeleccionarTablaAjusteDet(1, I, 12);
                            var FACTORIPC = (v != null ? v.FACTOR : 0);
                            VALORCONFPC2 = VALORCONFPC2 + (VALORCONFPC2 * FACTORIPC / _divisorIPC);
                        }
                    }

                    // The period dates are clipped to the calendar year and to the window bounds.
                    var FECHAINIPERIODO = (VALORPROPIO.FechaIni > new DateTime(PERIODO, 1, 1)) ? VALORPROPIO.FechaIni : new DateTime(PERIODO, 1, 1);
                    var FECHAFINPERIODO = (VALORPROPIO.Fecha < new DateTime(PERIODO, 12, 31)) ? VALORPROPIO.Fecha : new DateTime(PERIODO, 12, 31);
                    VALORESxJORNADA.Add(new ValorPeriodoFactor_M() { Periodo = PERIODO, FechaIni = FECHAINIPERIODO, Fecha = FECHAFINPERIODO, Dias = DIASXPERIODO, Valor = VALORCALC2, ValorConIPC = VALORCONFPC2 });
                }
            }
            EscribirLog("LISTA DEL CONCEPTO PROCESADO POR PERIODO (" + codConcepto + ")", VALORESxJORNADA, true);

            // Day-weighted average. For example, rows of 50 over 300 days and 10 over 60 days give
            // 50*300/360 + 10*60/360 ≈ 43.33.
            var DIASTOTAL2 = VALORESxJORNADA.Sum(x => x.Dias);
            if (DIASTOTAL2 > 0)
            {
                foreach (var item in VALORESxJORNADA)
                    item.ValorFinal = (((item.ValorConIPC * item.Dias) / DIASTOTAL2));
            }
            // When no row has days, no weight is set here, and the result is the sum of ValorFinal
            // as the rows were created.
            value = VALORESxJORNADA.Sum(x => x.ValorFinal);

            EscribirLog(string.Format("LISTA DEL CONCEPTO AGRUPADO POR PERIODO ({0}). DIAS FINAL: {1}", codConcepto, DIASTOTAL2), VALORESxJORNADA.OrderBy(x => x.Periodo), true, value);
            _funciones.Add(metodo, value);
            return value;

            #endregion
        }
        #endregion
    }
}
