/*
 * Computes a BONIPEG-based amount for the current employee within a benefit settlement and caches
 * each result in _funciones under a key built from the arguments. Bonipeg reads the employee's
 * BONIPEG salary-pension history and gets the day counts of codConceptoBase through
 * ValorPromedioDias. It then treats each monthly BONIPEG payment as covering a 360-day window and
 * cuts that window into calendar-year fractions, clipped to the base period and the end date. Each
 * fraction is prorated by days and, for long periods, compounded with yearly factors. The
 * fractions are summed per year, reweighted by days when mesesAtras is 120, and totaled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.Comun;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.FM.Modelo;
using Newtonsoft.Json;
using ValorPeriodoFactor_M = FendaNo.Modelo.PE.TO.ValorPeriodoFactor_M_TO;

namespace EvbeLio.PE.Proceso
{
    public partial class LiquidacionPrestacionProcesoPrc : EVROLIN.HG.Proceso.BasePrc
    {
        #region [ METODOS PRIVADOS ]
        private decimal Bonipeg(int mesesAtras, string codConceptoBase, bool completarDias, bool esRetiro = false)
        {
            // METODO: Bonipeg
            #region [ Encabezado ]
            DateTime fechaFin;
            ValorPeriodoFactor_M itemTemp;
            DateTime fechaIniFraccion, fechaIniMesesAtras, fechaFinUltimoMes, fechaIniUltimoMes;
            // Doubles as the cache key, so every argument, including the retirement flag, must
            // appear in it; for example, arguments 12, a concept code, true and esRetiro produce
            // "Bonipeg(12,<code>,True,Retiro)".
            string nombreFuncion = string.Format(string.Format("Bonipeg({0},{1},{2}{3})", mesesAtras, codConceptoBase, completarDias, esRetiro ? ",Retiro" : ""));
            decimal res;
            string bonipeg = "BONIPEG";
            List<HistoriaSalConsolidada_MPP> listaHistoria;

            #endregion

            // Results are cached by a key built from mesesAtras, codConceptoBase, completarDias
            // and esRetiro, so repeated calls skip the database. Zero results are cached as well.
            if (_funciones.ContainsKey(nombreFuncion))
                return (decimal)_funciones[nombreFuncion];

            res = 0;
            // This first query, made without a date range, only decides whether the employee has
            // any BONIPEG history at all; the dated query further down supplies the rows that are
            // actually used.
            listaHistoria = _liquidacionPrestacionProcesoBD.SeleccionarHistoriaSalarialPension(_codEmpleado, bonipeg);
            if (listaHistoria == null || !listaHistoria.Any())
            {
                _funciones.Add(nombreFuncion, res);
                return res;
            }
            else
            {
                // A retirement calculation must end on the retirement date and fails outright if
                // none is recorded; otherwise the settlement end date is used.
                if (esRetiro)
                {
                    if (_fechaRetiro == null)
                        throw new ApplicationException("el docente no tiene una fecha de retiro.");
                    fechaFin = _fechaRetiro.Value;
                }
                else
                    fechaFin = _fechaFinLiquidacion;

                // Picks the earliest history end date that falls after fechaFin, so that a payment
                // made after the cut-off is still read; with no such row the cut-off itself is
                // used.
                DateTime fechaFinHistoria = listaHistoria.OrderBy(x => x.FECHAFIN)
                    .FirstOrDefault(x => x.FECHAFIN > fechaFin)?.FECHAFIN ?? fechaFin;

                DateTime fechaIniBase = ObtenerFechaMesesAtras(fechaFin, mesesAtras);

                // Supplies the per-period day counts that the 360-day checks and the fraction day
                // sums below rely on; without them nothing can be prorated, so the result is zero.
                var listaConceptoBase = ValorPromedioDias(_codEmpleado, codConceptoBase, mesesAtras, fechaFinHistoria, completarDias, fechaIniBase, null, null, null, false, true);
                if (listaConceptoBase == null || !listaConceptoBase.Any())
                {
                    _funciones.Add(nombreFuncion, res);
                    return res;
                }
                EscribirLog($"LISTA DEL CONCEPTO BASE ({codConceptoBase}). FECHAFINLIQUIDACION: {fechaFinHistoria:yyyy-MM-dd}", listaConceptoBase);
                fechaIniMesesAtras = listaConceptoBase.Min(x => x.FechaIni);

                fechaIniBase = fechaIniMesesAtras;
                // The base start is the earliest period of the concept base, but never before
                // 2017-01-01; fractions that begin earlier are clipped to this date.
                fechaIniBase = fechaIniBase >= new DateTime(2017, 1, 1) ? fechaIniBase : new DateTime(2017, 1, 1);
                var listaHistoriaSalarialPension = listaHistoria = _liquidacionPrestacionProcesoBD.SeleccionarHistoriaSalarialPension(_codEmpleado, bonipeg, fechaIniBase, fechaFinHistoria);
                if (listaHistoriaSalarialPension == null || !listaHistoriaSalarialPension.Any())
                {
                    _funciones.Add(nombreFuncion, res);
                    return res;
                }
                // Payments are grouped by the month of FECHAFIN, so several rows in one month
                // become a single payment whose value is their sum and whose span runs from the
                // earliest start to the latest end.
                var listaConceptoFraccionAgrupado = listaHistoriaSalarialPension.GroupBy(x => new { Periodo = x.FECHAFIN.ToString("yyyyMM") })
                    .Select(x => new ValorPeriodoFactor_M()
                    {
                        FechaIni = x.Min(y => y.FECHAINI),
                        Fecha = x.Max(y => y.FECHAFIN),
                        ValorFraccion = x.Sum(y => y.VALOR)
                    }).ToList();

                EscribirLog($"LISTA DEL CONCEPTO AGRUPADA POR MES ({bonipeg})", listaConceptoFraccionAgrupado);

                var listaConceptoBaseAjustado = new List<ValorPeriodoFactor_M>();
                itemTemp = null;
                // Walks the payments from newest to oldest. Each payment's window ends on its own
                // date and starts the day after the next older payment, so the window is only
                // known once that older payment is reached.
                foreach (var item in listaConceptoFraccionAgrupado.OrderByDescending(x => x.Fecha))
                {
                    // The newest payment has nothing to pair with yet. It is parked here, and its
                    // FechaIni is replaced when the next older payment arrives.
                    if (itemTemp == null)
                    {
                        itemTemp = new ValorPeriodoFactor_M()
                        {
                            FechaIni = EVROLIN.HG.Comun.Fecha.SiguienteDiaMeses30(item.Fecha),
                            Fecha = item.Fecha,
                            ValorFraccion = item.ValorFraccion
                        };
                        continue;
                    }

                    bool fecha2018 = item.Fecha.Year == 2018;
                    // When the older payment falls in 2018, the window is instead set to the 12
                    // months before the day preceding the newer payment's date. A start that lands
                    // on a month's last day moves to the following day.
                    if (fecha2018)
                    {
                        itemTemp.FechaIni = ObtenerFechaMesesAtras(itemTemp.Fecha.AddDays(-1), 12);
                        int diaItemTemp1 = itemTemp.FechaIni.Day;
                        int diaItemTemp2 = DateTime.DaysInMonth(itemTemp.FechaIni.Year, itemTemp.FechaIni.Month);
                        if (diaItemTemp1 == diaItemTemp2)
                            itemTemp.FechaIni = EVROLIN.HG.Comun.Fecha.SiguienteDiaMeses30(itemTemp.FechaIni);
                    }
                    else
                        itemTemp.FechaIni = EVROLIN.HG.Comun.Fecha.SiguienteDiaMeses30(item.Fecha);

                    if (fecha2018)
                        itemTemp.Dias = 360;
                    else
                    {
                        // Outside 2018, the base days inside the window must add up to exactly
                        // 360. Any other total means the two payments do not cover a full year,
                        // and processing stops with both payment dates in the message.
                        itemTemp.Dias = listaConceptoBase.Where(x => x.Fecha >= itemTemp.FechaIni && x.Fecha <= itemTemp.Fecha).Sum(x => x.Dias);
                        if (itemTemp.Dias != 360)
                            throw new ApplicationException($"Hay dos pagos de BONIPEG que no completan 360 días. Pago 1 Fecha: {item.Fecha:yyyy-MM-dd}, Pago 2 Fecha: {itemTemp.Fecha:yyyy-MM-dd}");
                    }
                    

                    // Splits the window into one fraction per calendar year. Each fraction starts
                    // at the latest of the window start, the base start and 1 January, and ends at
                    // the earliest of the window end, 31 December and fechaFin. For example, a
                    // window from 2019-07-01 to 2020-06-30 gives 2019-07-01..2019-12-31 and
                    // 2020-01-01..2020-06-30.
                    for (int anio = itemTemp.FechaIni.Year; anio <= itemTemp.Fecha.Year; anio++)
                    {
                        fechaIniFraccion = itemTemp.FechaIni > fechaIniBase ? itemTemp.FechaIni : fechaIniBase;
                        fechaIniFraccion = fechaIniFraccion > new DateTime(anio, 1, 1) ? fechaIniFraccion : new DateTime(anio, 1, 1);

                        DateTime fechaFinFraccion = itemTemp.Fecha < new DateTime(anio, 12, 31) ? itemTemp.Fecha : new DateTime(anio, 12, 31);
                        fechaFinFraccion = fechaFinFraccion < fechaFin ? fechaFinFraccion : fechaFin;

                        int dias;
                        if (fecha2018)
                            dias = (EVROLIN.HG.Comun.Fecha.DiferenciaDias(fechaIniFraccion, fechaFinFraccion));
                        else
                        {
                            var fechaFinMes = new DateTime(fechaFinFraccion.Year, fechaFinFraccion.Month, DateTime.DaysInMonth(fechaFinFraccion.Year, fechaFinFraccion.Month));

                            // Base days are counted up to the end of the fraction's last month.
                            // The days from the day after the fraction end (leap-corrected when
                            // FechaCorregidaBisiesto returns a date) through that month's end are
                            // then subtracted, so a month cut short is not counted whole.
                            var diasAdicionales = EVROLIN.HG.Comun.Fecha.DiferenciaDias((FechaCorregidaBisiesto(fechaFinFraccion) ?? fechaFinFraccion).AddDays(1), fechaFinMes);

                            dias = listaConceptoBase.Where(x => x.Fecha >= fechaIniFraccion && x.Fecha <= fechaFinMes).Sum(x => x.Dias);

                            if (diasAdicionales > 0)
                                dias -= diasAdicionales;
                        }

                        if (dias > 0)
                        {
                            // Prorates the payment over 360 days. A single-month period keeps the
                            // full share, and longer periods take a twelfth: 1,200,000 over 360
                            // days gives 1,200,000 with mesesAtras 1 and 100,000 otherwise.
                            itemTemp.Valor = mesesAtras == 1 ? itemTemp.ValorFraccion * dias / 360 : itemTemp.ValorFraccion * dias / 360 / 12;
                            itemTemp.ValorConIPC = itemTemp.Valor;
                            if (mesesAtras > 12)
                            {
                                // For periods beyond 12 months, the value is compounded once for
                                // each year from the fraction's year up to the year before
                                // fechaFin, using that year's December factor divided by
                                // _divisorIPC. A missing factor counts as zero growth.
                                for (int a = anio; a < fechaFin.Year; a++)
                                {
                                    decimal valorIPC = _liquidacionPrestacionProcesoBD.SeleccionarTablaAjusteDet(1, a, 12)?.FACTOR ?? 0;
                                    itemTemp.ValorConIPC += itemTemp.ValorConIPC * valorIPC / _divisorIPC;
                                }
                            }
                            listaConceptoBaseAjustado.Add(new ValorPeriodoFactor_M()
                            {
                                FechaIni = fechaIniFraccion,
                                Fecha = fechaFinFraccion,
                                ValorFraccion = itemTemp.ValorFraccion,
                                Valor = itemTemp.Valor,
                                ValorConIPC = itemTemp.ValorConIPC,
                                Dias = dias
                            });
                        }
                    }


                    // Carries the current window start forward with the older payment. After the
                    // loop ends, that start is what bounds the oldest payment's window.
                    itemTemp = new ValorPeriodoFactor_M()
                    {
                        FechaIni = itemTemp.FechaIni,
                        Fecha = item.Fecha,
                        ValorFraccion = item.ValorFraccion
                    };
                }

                // The oldest payment has no older neighbour, so its window is taken as the 12
                // months ending the day before the window start carried from the previous payment.
                itemTemp.Fecha = itemTemp.FechaIni.AddDays(-1);
                itemTemp.FechaIni = ObtenerFechaMesesAtras(itemTemp.Fecha, 12);
                itemTemp.Dias = 360;
                for (int anio = itemTemp.FechaIni.Year; anio <= itemTemp.Fecha.Year; anio++)
                {
                    fechaIniFraccion = itemTemp.FechaIni > fechaIniBase ? itemTemp.FechaIni : fechaIniBase;
                    fechaIniFraccion = fechaIniFraccion > new DateTime(anio, 1, 1) ? fechaIniFraccion : new DateTime(anio, 1, 1);

                    DateTime fechaFinFraccion = itemTemp.Fecha < new DateTime(anio, 12, 31) ? itemTemp.Fecha : new DateTime(anio, 12, 31);
                    fechaFinFraccion = fechaFinFraccion < fechaFin ? fechaFinFraccion : fechaFin;
                    // Here the fraction length comes straight from the date difference; there is
                    // no 360-day check against the base days.
                    int dias = EVROLIN.HG.Comun.Fecha.DiferenciaDias(fechaIniFraccion, fechaFinFraccion);

                    if (dias > 0)
                    {
                        itemTemp.Valor = mesesAtras == 1 ? itemTemp.ValorFraccion * dias / 360 : itemTemp.ValorFraccion * dias / 360 / 12;
                        itemTemp.ValorConIPC = itemTemp.Valor;
                        if (mesesAtras > 12)
                        {
                            for (int a = anio; a < fechaFin.Year; a++)
                            {
                                decimal valorIPC = _liquidacionPrestacionProcesoBD.SeleccionarTablaAjusteDet(1, a, 12)?.FACTOR ?? 0;
                                itemTemp.ValorConIPC += itemTemp.ValorConIPC * valorIPC / _divisorIPC;
                            }
                        }
                        listaConceptoBaseAjustado.Add(new ValorPeriodoFactor_M()
                        {
                            FechaIni = fechaIniFraccion,
                            Fecha = fechaFinFraccion,
                            ValorFraccion = itemTemp.ValorFraccion,
                            Valor = itemTemp.Valor,
                            ValorConIPC = itemTemp.ValorConIPC,
                            Dias = dias
                        });
                    }
                }

                EscribirLog("LISTA DEL CONCEPTO PROCESADO POR PERIODO (" + bonipeg + ")",
                   listaConceptoBaseAjustado);

                //FIN CONCEPTO BASE
                var listaConceptoBaseAjustadoAgrupado = listaConceptoBaseAjustado.GroupBy(x => new { x.Fecha.Year })
                    .Select(x => new ValorPeriodoFactor_M() { Periodo = x.Key.Year, Valor = x.Sum(y => y.ValorConIPC), ValorConIPC = x.Sum(y => y.ValorConIPC), Dias = x.Sum(y => y.Dias) }).ToList();

                // The yearly totals above each hold the sum of ValorConIPC in both Valor and
                // ValorConIPC, so with no reweighting the result is simply the compounded total.
                fechaIniUltimoMes = new DateTime(fechaFin.Year, fechaFin.Month, 1);
                fechaFinUltimoMes = new DateTime(fechaFin.Year, fechaFin.Month, DateTime.DaysInMonth(fechaFin.Year, fechaFin.Month));
                decimal diasMeses12 = listaConceptoBase.Where(x => x.Fecha >= fechaIniMesesAtras && x.Fecha <= fechaFinUltimoMes).Sum(x => (int?)x.Dias) ?? 0;
                decimal diasUltimoMes = listaConceptoBase.Where(x => x.Fecha >= fechaIniUltimoMes && x.Fecha <= fechaFinUltimoMes).Sum(x => (int?)x.Dias) ?? 0;
                // Uses the base days of the whole period, but replaces the last month's recorded
                // days with the days actually elapsed from that month's first day to fechaFin.
                decimal diasFinal = (diasMeses12 - diasUltimoMes) + EVROLIN.HG.Comun.Fecha.DiferenciaDias(fechaIniUltimoMes, fechaFin);
                // Only the 120-month variant reweights each year by its days over diasFinal; any
                // other period leaves porcentaje at zero and skips the reweighting.
                decimal porcentaje = mesesAtras == 120 ? diasFinal : 0;

                if (porcentaje > 0)
                    foreach (var item in listaConceptoBaseAjustadoAgrupado)
                        item.Valor = item.ValorConIPC * item.Dias / porcentaje;


                res = listaConceptoBaseAjustadoAgrupado.Sum(x => x.Valor);

                EscribirLog($"LISTA DEL CONCEPTO AGRUPADO POR PERIODO ({bonipeg}). DIAS FINAL: {diasFinal}", listaConceptoBaseAjustadoAgrupado?.OrderBy(x => x.Periodo), true, res);

                // Reaching this point means the key was absent at entry, so Add does not collide
                // with an earlier result.
                _funciones.Add(nombreFuncion, res);
                return res;
            }
        }

        #endregion
    }
}
