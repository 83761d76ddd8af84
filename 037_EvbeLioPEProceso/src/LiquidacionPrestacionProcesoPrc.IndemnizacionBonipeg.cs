/*
 * Computes, and caches per base concept, a BONIPEG amount for the employee's settlement. It finds
 * the labour date range, takes the base concept's day counts from ValorPromedioDias, and loads the
 * BONIPEG values recorded in the pension salary history, summed per month. Payments are walked
 * from newest to oldest. Each payment is given the period back to the previous payment, split by
 * calendar year, prorated over 360 days and twelve months, and raised by each year's adjustment
 * factor. The yearly totals are weighted by days against the base days and summed. Note that
 * _fechaFinLiquidacion is overwritten along the way.
 */
using EvbeLio.PE.Modelo;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;

using ClosedXML.Excel;
using EvbeLio.CL.Proceso;
using ValorPeriodoFactor_M = FendaNo.Modelo.PE.TO.ValorPeriodoFactor_M_TO;

namespace EvbeLio.PE.Proceso
{
    public partial class LiquidacionPrestacionProcesoPrc:BasePrc
    {
        /// <summary>
        /// Calcular valor base de la Indemnizacion
        /// </summary>
        /// <returns>Devuelve el valor de la base de la indemnizacion</returns>
        /// <exception cref="ApplicationException"></exception>
        private decimal IndemnizacionBonipeg(String codConceptoBase)
        {
            // The cache key includes the base concept, so each codConceptoBase is computed once
            // per instance and repeat calls return the stored decimal.
            string funcion = string.Format("IndemnizacionBonipeg(" + codConceptoBase + ")");
            if (_funciones.ContainsKey(funcion))
                return (decimal)_funciones[funcion];

            decimal valor = 0;
            string codConcepto = "BONIPEG";
            List<HistoriaLabConsolidada_MPP> hco_ls_tempo = _liquidacionPrestacionProcesoBD.SeleccionarHistoriaLaboral(_codEmpleado, null, true);
            if (hco_ls_tempo == null) throw new ApplicationException("No fue posible cargar la información laboral del empleado");

            // A null history throws above, but an empty list makes Min and Max throw
            // InvalidOperationException instead.
            DateTime fechaIniEnReporte = hco_ls_tempo.Min(x => x.FECHAINI);
            DateTime fechaFinEnReporte = hco_ls_tempo.Max(x => x.FECHAFIN ?? _fechaFinLiquidacion);
            // Overwrites the shared end date with the latest labour end; an open record (null
            // FECHAFIN) keeps the current value. Every later step and other members reading
            // _fechaFinLiquidacion see this value.
            _fechaFinLiquidacion = fechaFinEnReporte;

            List<HistoriaSalConsolidada_MPP> result_temp = CargarHistoriaSalarialLocal(_codEmpleado, fechaIniEnReporte, fechaFinEnReporte);
            if (result_temp == null || !result_temp.Any()) { _funciones.Add(funcion, valor); return valor; }

            // Starts the report window at the first day of the month of the earliest salary
            // record's end date.
            DateTime fechaIniReporte = result_temp.Min(x => x.FECHAFIN);
            fechaIniReporte = new DateTime(fechaIniReporte.Year, fechaIniReporte.Month, 1);

            List<ValorPeriodoFactor_M> result_base = ValorPromedioDias(_codEmpleado, codConceptoBase, 12, _fechaFinLiquidacion, false, fechaIniReporte, null, result_temp);
            if (result_base == null || !result_base.Any()) { _funciones.Add(funcion, valor); return valor; }
            EscribirLog("LISTA DEL CONCEPTO BASE (" + codConceptoBase + ")", result_base);

            //Buscar todo lo que se ha reconocido de bonipeg en la historia salarial de pensión
            fechaIniReporte = result_base.Min(x => x.FechaIni);
            // The BONIPEG search never starts before 2017-01-01, whatever the base list's earliest
            // start is.
            fechaIniReporte = fechaIniReporte >= new DateTime(2017, 1, 1) ? fechaIniReporte : new DateTime(2017, 1, 1);
            List<HistoriaSalConsolidada_MPP> hsp_ls = _liquidacionPrestacionProcesoBD.SeleccionarHistoriaSalarialPension(_codEmpleado, codConcepto, fechaIniReporte, _fechaFinLiquidacion);
            if (hsp_ls == null || !hsp_ls.Any()) { _funciones.Add(funcion, valor); return valor; }

            //Agrupar por mes
            var hsp_ls_groupMonth = hsp_ls.GroupBy(x => new { f = x.FECHAFIN.ToString("yyyyMM") })
                .Select(x => new ValorPeriodoFactor_M() { FechaIni = x.Min(y => y.FECHAINI), Fecha = x.Max(y => y.FECHAFIN), ValorFraccion = x.Sum(y => y.VALOR) }).ToList();
            EscribirLog("LISTA DEL CONCEPTO AGRUPADA POR MES (" + codConcepto + ")", hsp_ls_groupMonth);

            List<ValorPeriodoFactor_M> hsp_ls_valFF = new List<ValorPeriodoFactor_M>();
            // itemTemp holds the payment whose period is still being built; each older payment
            // closes it and then becomes the next itemTemp.
            ValorPeriodoFactor_M itemTemp = null;
            //recorrerá cada uno de los los reconocimientos y dividirá por fracciones
            foreach (var add in hsp_ls_groupMonth.OrderByDescending(x => x.Fecha))
            {
                if (itemTemp == null)
                {
                    itemTemp = new ValorPeriodoFactor_M()
                    {
                        FechaIni = Fecha.SiguienteDiaMeses30(add.Fecha),
                        Fecha = add.Fecha,
                        ValorFraccion = add.ValorFraccion
                    };
                }
                else
                {
                    // When the older payment falls in 2018, the newer payment's period is set to
                    // the 12 months ending the day before its own date and is taken as 360 days.
                    // The base days are not checked in that case.
                    bool banderaCondi = add.Fecha.Year == 2018;
                    if (banderaCondi) itemTemp.FechaIni = ObtenerFechaMesesAtras(itemTemp.Fecha.AddDays(-1), 12);
                    else itemTemp.FechaIni = Fecha.SiguienteDiaMeses30(add.Fecha);
                    if (banderaCondi) itemTemp.Dias = 360;
                    else
                    {
                        // Otherwise the period runs from just after the older payment to the newer
                        // one, and the base concept's days inside it must add up to exactly 360,
                        // or the calculation aborts.
                        itemTemp.Dias = result_base.Where(x => x.Fecha >= itemTemp.FechaIni && x.Fecha <= itemTemp.Fecha).Sum(x => x.Dias);
                        if (itemTemp.Dias != 360) throw new ApplicationException(String.Format("Hay dos pagos de BONIPEG que no completan 360 días. Pago 1 Fecha: {0:yyyy-MM-dd}, Pago 2 Fecha: {1:yyyy-MM-dd}", add.Fecha, itemTemp.Fecha));
                    }
                    //hacer desglose del calculo del bonipeg por periodos
                    int valDias;
                    DateTime fechaIniFraccion;
                    // Splits the period by calendar year. For example, a period from 2019-07-01 to
                    // 2020-06-30 yields a 2019 slice and a 2020 slice.
                    for (int year = itemTemp.FechaIni.Year; year <= itemTemp.Fecha.Year; year++)
                    {
                        // The slice start is the latest of the period start, the report start and
                        // January 1 of the year.
                        fechaIniFraccion = itemTemp.FechaIni > fechaIniReporte ? itemTemp.FechaIni : fechaIniReporte;
                        fechaIniFraccion = fechaIniFraccion > new DateTime(year, 1, 1) ? fechaIniFraccion : new DateTime(year, 1, 1);

                        // The slice end is the earliest of the period end, December 31 and the
                        // settlement end date.
                        DateTime fechaFinFraccion = (itemTemp.Fecha < new DateTime(year, 12, 31)) ? itemTemp.Fecha : new DateTime(year, 12, 31);
                        fechaFinFraccion = (fechaFinFraccion < _fechaFinLiquidacion) ? fechaFinFraccion : _fechaFinLiquidacion;
                        if (banderaCondi) valDias = Fecha.DiferenciaDias(fechaIniFraccion, fechaFinFraccion);
                        else
                        {
                            DateTime fechaFinMes = new DateTime(fechaFinFraccion.Year, fechaFinFraccion.Month, DateTime.DaysInMonth(fechaFinFraccion.Year, fechaFinFraccion.Month));
                            // veces30 counts the days after the slice end up to the month's end.
                            // They are subtracted because the base days are summed through the
                            // whole final month.
                            int veces30 = Fecha.DiferenciaDias(fechaFinFraccion.AddDays(1), fechaFinMes);
                            valDias = result_base.Where(x => x.Fecha >= fechaIniFraccion && x.Fecha <= fechaFinMes).Sum(x => x.Dias);
                            if (veces30 > 0) valDias -= veces30;
                        }
                        if (valDias > 0)
                        {
                            // Prorates the monthly-summed payment over 360 days and 12 months. For
                            // example, 1,200,000 with 180 days gives 1,200,000 × 180 / 360 / 12 =
                            // 50,000.
                            itemTemp.Valor = itemTemp.ValorFraccion * valDias / 360 / 12;
                            itemTemp.ValorConIPC = itemTemp.Valor;
                            // Compounds the value for each year from the slice year up to the year
                            // before the settlement year. For example, a factor ratio of 0.05
                            // turns 50,000 into 52,500 for one year. A missing table row gives
                            // factor 0, so that year adds nothing.
                            for (int year2 = year; year2 < _fechaFinLiquidacion.Year; year2++)
                            {
                                decimal valor2 = _liquidacionPrestacionProcesoBD.SeleccionarTablaAjusteDet(1, year2, 12)?.FACTOR ?? 0;
                                itemTemp.ValorConIPC += itemTemp.ValorConIPC * valor2 / _divisorIPC;
                            }
                            hsp_ls_valFF.Add(new ValorPeriodoFactor_M() { FechaIni = fechaIniFraccion, Fecha = fechaFinFraccion, ValorFraccion = itemTemp.ValorFraccion, Valor = itemTemp.Valor, ValorConIPC = itemTemp.ValorConIPC, Dias=valDias });
                        }
                    }
                    // Starts the older payment's item. Its FechaIni is carried over only so the
                    // closing step below can use it if this is the last payment.
                    itemTemp = new ValorPeriodoFactor_M()
                    {
                        FechaIni = itemTemp.FechaIni,
                        Fecha = add.Fecha,
                        ValorFraccion = add.ValorFraccion
                    };
                }
            }
            //agrega lo que resta del calculo del primer fragmento
            itemTemp.Fecha = itemTemp.FechaIni.AddDays(-1);
            // The oldest payment has no earlier payment to bound it, so it covers the 12 months
            // ending the day before the carried start, as 360 days. Because hsp_ls is not empty,
            // itemTemp is never null here.
            itemTemp.FechaIni = ObtenerFechaMesesAtras(itemTemp.Fecha, 12);
            itemTemp.Dias = 360;
            for (int year = itemTemp.FechaIni.Year; year <= itemTemp.Fecha.Year; year++)
            {
                DateTime fechaIniFraccion = itemTemp.FechaIni > fechaIniReporte ? itemTemp.FechaIni : fechaIniReporte;
                fechaIniFraccion = fechaIniFraccion > new DateTime(year, 1, 1) ? fechaIniFraccion : new DateTime(year, 1, 1);

                DateTime fechaFinFraccion = (itemTemp.Fecha < new DateTime(year, 12, 31)) ? itemTemp.Fecha : new DateTime(year, 12, 31);
                fechaFinFraccion = (fechaFinFraccion < _fechaFinLiquidacion) ? fechaFinFraccion : _fechaFinLiquidacion;
                // Unlike the loop above, this slice counts calendar days between its bounds rather
                // than base days.
                int valDias = Fecha.DiferenciaDias(fechaIniFraccion, fechaFinFraccion);
                if (valDias > 0)
                {
                    itemTemp.Valor = itemTemp.ValorFraccion * valDias / 360 / 12;
                    itemTemp.ValorConIPC = itemTemp.Valor;
                    for (int year2 = year; year2 < _fechaFinLiquidacion.Year; year2++)
                    {
                        decimal valor2 = _liquidacionPrestacionProcesoBD.SeleccionarTablaAjusteDet(1, year2, 12)?.FACTOR ?? 0;
                        itemTemp.ValorConIPC += itemTemp.ValorConIPC * valor2 / _divisorIPC;
                    }
                    hsp_ls_valFF.Add(new ValorPeriodoFactor_M() { FechaIni = fechaIniFraccion, Fecha = fechaFinFraccion, ValorFraccion = itemTemp.ValorFraccion, Valor = itemTemp.Valor, ValorConIPC = itemTemp.ValorConIPC, Dias = valDias });
                }
            }
            EscribirLog("LISTA DEL CONCEPTO PROCESADO POR PERIODO (" + codConcepto + ")", hsp_ls_valFF);

            // Sums the IPC-adjusted slices per year of their end date. Valor starts equal to
            // ValorConIPC and is rescaled below.
            List<ValorPeriodoFactor_M> hsp_ls_groupYear = hsp_ls_valFF.GroupBy(x => new { f = x.Fecha.Year })
                .Select(x => new ValorPeriodoFactor_M() { Periodo = x.Key.f, Valor = x.Sum(y => y.ValorConIPC), ValorConIPC = x.Sum(y => y.ValorConIPC), Dias = x.Sum(y => y.Dias) }).ToList();

            // dias360 is the total of all base days. If it is zero or negative, each year's Valor
            // stays the unweighted adjusted sum.
            int dias360 = result_base.Sum(x => x.Dias);
            if (dias360 > 0)
            {
                // Weights each year by its share of the base days. For example, 60,000 adjusted
                // over 180 of 360 base days gives 30,000.
                foreach (var add in hsp_ls_groupYear) add.Valor = add.ValorConIPC * add.Dias / dias360;
            }
            valor = hsp_ls_groupYear.Sum(x => x.Valor);
            EscribirLog("LISTA DEL CONCEPTO AGRUPADO POR PERIODO (" + codConcepto + ")", hsp_ls_groupYear?.OrderBy(x => x.Periodo), true, valor);
            // Stores the result in the cache so later calls with the same base concept skip the
            // database reads and logging.
            _funciones.Add(funcion, valor);
            return valor;
        }

    }
}
