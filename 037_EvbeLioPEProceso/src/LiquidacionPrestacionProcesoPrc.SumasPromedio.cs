/*
 * Computes averaged earnings figures for the benefit liquidation of the employee in _codEmpleado.
 * Each calculation first reads a base concept's per-period list through ValorPromedioDias, which
 * fixes the span: total days and start date. It then reads each concept of a collection over that
 * span and sums the values. Some paths divide yearly totals by twelve, compound them with yearly
 * factors from SeleccionarTablaAjusteDet, or weight them by base days. The Tipo dispatchers and
 * several calculations store results in the shared _funciones dictionary under a string key built
 * from their arguments, so repeated calls return the stored decimal.
 */
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.XPath;
using ClosedXML.Excel;
using ValorPeriodoFactor_M = FendaNo.Modelo.PE.TO.ValorPeriodoFactor_M_TO;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Task para LiquidacionPrestacionProcesoPrc
    /// </summary>
    public partial class LiquidacionPrestacionProcesoPrc : BasePrc
    {
        #region Metodos
        /// <summary>
        /// Promedio de un concepto especifico
        /// </summary>
        /// <param name="codConcepto"></param>
        /// <param name="mesesAtras"></param>
        /// <param name="codConceptoBase"></param>
        /// <returns></returns>
        private decimal ValorPromedioIPC(string codConcepto, int mesesAtras, string codConceptoBase, bool completarDias = false, DateTime? fechaIniIncluirExcluir = null, DateTime? fechaFinIncluirExcluir = null, decimal incluirExcluir = 1m)
        {
            decimal ret = 0;

            var fechaInicialEmpleado = _fechaFinLiquidacion;

            // The base concept list ends at the liquidation end date and sets the averaging span.
            // Its summed days and, when completarDias is set, its earliest start date bound the
            // concept list read next.
            var listaBase = ValorPromedioDias(_codEmpleado, codConceptoBase, mesesAtras, fechaInicialEmpleado, completarDias);

            // With no base periods there is nothing to average over, so the result is 0.
            if (listaBase == null || listaBase.Any() == false)
                return ret;

            EscribirLog($"LISTA DEL CONCEPTO BASE ({codConceptoBase})", listaBase);

            var diasBasePeriodo = listaBase.Sum(x => x.Dias);

            // With completarDias the span starts where the base data actually starts. Otherwise it
            // starts mesesAtras months before the liquidation end, as computed by
            // ObtenerFechaMesesAtras.
            var fechaIniPeriodo = completarDias ? listaBase.Min(x => x.FechaIni) : ObtenerFechaMesesAtras(fechaInicialEmpleado, mesesAtras);

            // The concept list is read over the base span and day total, with the base list passed
            // along. The include/exclude window and the incluirExcluir value are forwarded
            // unchanged.
            var lista = ValorPromedioDias(_codEmpleado, codConcepto, mesesAtras, fechaInicialEmpleado, false, fechaIniPeriodo, diasBasePeriodo, valorPromedioListaBase: listaBase, fechaIniIncluirExcluir: fechaIniIncluirExcluir, fechaFinIncluirExcluir: fechaFinIncluirExcluir, incluirExcluir:incluirExcluir);

            if (lista == null || lista.Any() == false)
                return ret;

            EscribirLog($"LISTA DEL CONCEPTO ({codConcepto})", lista);

            // Periods are folded into one row per calendar year of Fecha, so each yearly total can
            // be adjusted by that year's factors.
            var listaAgrupada = lista
                .GroupBy(x => new { x.Fecha.Year })
                .Select(x => new ValorPeriodoFactor_M()
                {
                    FechaIni = x.Min(y => y.FechaIni),
                    Fecha = x.Max(y => y.Fecha),
                    Periodo = x.Key.Year,
                    Valor = x.Sum(y => y.Valor),
                    Dias = x.Sum(y => y.Dias),
                })
                .OrderBy(x => x.Periodo).ToList();


            foreach (var item in listaAgrupada)
            {
                item.ValorConIPC = item.Valor;

                // Compounds the yearly total once for every year from its own year up to, but not
                // including, the liquidation year. For example, Valor 1000 from 2020 with
                // liquidation in 2022 and factors 3 then 5 over a divisor of 100 gives 1030, then
                // 1081.5. The liquidation year itself is never adjusted.
                for (int i = item.Periodo; i < _fechaFinLiquidacion.Year; i++)
                {
                    var ipc = _liquidacionPrestacionProcesoBD.SeleccionarTablaAjusteDet(1, i, 12);

                    // When no factor row exists for a year, the rate is 0 and the value passes
                    // through that year unchanged.
                    decimal tasaIPC = ipc?.FACTOR ?? 0;

                    item.ValorConIPC += ((item.ValorConIPC * tasaIPC) / _divisorIPC);
                }
            }

            ret = listaAgrupada.Sum(x => x.ValorConIPC);

            EscribirLog($"LISTA DEL CONCEPTO AGRUPADO POR PERIODO ({codConcepto})", listaAgrupada, true, ret);

            return ret;
        }

        /// <summary>
        /// Suma de promedios de un coleccion de conceptos promediando por días según el tipo.
        /// </summary>
        /// <param name="codColeccion"></param>
        /// <param name="mesesAtras"></param>
        /// <param name="codConceptoBase"></param>
        /// <returns></returns>
        private decimal SumaPromedioTipo(string codColeccion, int mesesAtras, string codConceptoBase, int tipo)
        {
            // The key includes all four arguments, so each tipo caches separately. It cannot
            // collide with the keys used by the called methods, because those have different
            // prefixes.
            string key = string.Format("SumaPromedioTipo({0},{1},{2},{3})", codColeccion, mesesAtras, codConceptoBase, tipo);

            if (_funciones.ContainsKey(key))
                return (decimal)_funciones[key];

            decimal ret;

            // Types 1 and 2 average by days without and with a base concept. Types 3 and 4 add
            // yearly factor adjustment, with 4 completing days from the base. Type 5 is the base
            // variant ending at the retirement date.
            switch (tipo)
            {
                case 1:
                    ret = SumaPromedioDias(codColeccion, mesesAtras);
                    break;
                case 2:
                    ret = SumaPromedioDiasBase(codColeccion, mesesAtras, codConceptoBase);
                    break;
                case 3:
                    ret = SumaPromedioDiasIPC(codColeccion, mesesAtras, codConceptoBase);
                    break;
                case 4:
                    ret = SumaPromedioDiasIPC(codColeccion, mesesAtras, codConceptoBase, true);
                    break;
                case 5:
                    ret = SumaPromedioDiasBase(codColeccion, mesesAtras, codConceptoBase, esRetiro: true);
                    break;
                default:
                    throw new ApplicationException(string.Format("Tipo desconocido. Tipo: {0}", tipo));
            }

            // Add throws on a duplicate key. The ContainsKey check above means this point is
            // reached only for a new key.
            _funciones.Add(key, ret);

            return ret;
        }

        /// <summary>
        /// Suma de promedios de un colección de conceptos promediando por días.
        /// </summary>
        /// <param name="codColeccion"></param>
        /// <param name="mesesAtras"></param>
        /// <returns></returns>
        private decimal SumaPromedioDias(string codColeccion, int mesesAtras)
        {
            string key = string.Format("SumaPromedioDias({0},{1})", codColeccion, mesesAtras);

            if (_funciones.ContainsKey(key))
                return (decimal)_funciones[key];

            decimal ret = 0;

            var lista = _liquidacionPrestacionProcesoBD.SeleccionarColeccionConceptoLista(codColeccion);

            foreach (var concepto in lista)
            {
                // completarDias is true and no base concept is involved, so each concept's plain
                // Valor over its own span is added to the total.
                var listaDet = ValorPromedioDias(_codEmpleado, concepto.CODCONCEPTO, mesesAtras, _fechaFinLiquidacion, completarDias: true);

                if (listaDet == null || listaDet.Any() == false)
                    continue;

                ret += listaDet.Sum(x => x.Valor);

                EscribirLog("LISTA DEL CONCEPTO (" + concepto.CODCONCEPTO + ")", listaDet);
            }

            EscribirLogResultado(ret);

            _funciones.Add(key, ret);

            return ret;
        }

        private decimal SumaPromedioDiasBase(string codColeccion, int mesesAtras, string codConceptoBase, bool esRetiro = false)
        {
            string key = string.Format("SumaPromedioDiasBase({0},{1},{2},{3})", codColeccion, mesesAtras, codConceptoBase, esRetiro);

            if (_funciones.ContainsKey(key))
                return (decimal)_funciones[key];

            var fechaFin = default(DateTime);

            // The retirement variant ends the span at _fechaRetiro and fails outright when the
            // employee has none. Other calls end at the liquidation end date.
            if (esRetiro)
            {
                if (_fechaRetiro.HasValue == false)
                    throw new ApplicationException(@"el docente no tiene una fecha de retiro.");

                fechaFin = _fechaRetiro.Value;
            }
            else
                fechaFin = _fechaFinLiquidacion;

            decimal ret = 0;

            var lista = _liquidacionPrestacionProcesoBD.SeleccionarColeccionConceptoLista(codColeccion);
            var listaBase = ValorPromedioDias(_codEmpleado, codConceptoBase, mesesAtras, fechaFin, true);

            // An empty base list is cached as 0 too, so later calls with the same arguments skip
            // the database reads.
            if (listaBase == null || listaBase.Any() == false)
            {
                _funciones.Add(key, ret);
                return ret;
            }

            EscribirLog("LISTA DEL CONCEPTO BASE (" + codConceptoBase + ")", listaBase);

            // Every concept in the collection is read from the earliest base start date, so all
            // concepts share the base's span.
            var fechaIniBase = listaBase.Min(x => x.FechaIni);

            foreach (var concepto in lista)
            {
                var listaDet = ValorPromedioDias(_codEmpleado, concepto.CODCONCEPTO, mesesAtras, fechaFin, false, fechaIniBase, valorPromedioListaBase: listaBase);

                if (listaDet == null || listaDet.Any() == false)
                    continue;

                // The fractional values are summed and divided by twelve. For example,
                // ValorFraccion values summing to 2400 add 200 to the result.
                ret += listaDet.Sum(x => x.ValorFraccion) / 12;

                EscribirLog("LISTA DEL CONCEPTO (" + concepto.CODCONCEPTO + ")", listaDet);
            }

            EscribirLogResultado(ret);

            _funciones.Add(key, ret);

            return ret;
        }

        private decimal SumaPromedioDiasIPC(string codColeccion, int mesesAtras, string codConceptoBase, bool completarDias = false)
        {
            string key = string.Format("SumaPromedioDiasIPC({0},{1},{2},{3})", codColeccion, mesesAtras, codConceptoBase, completarDias);

            decimal ret = 0;

            var lista = _liquidacionPrestacionProcesoBD.SeleccionarColeccionConceptoLista(codColeccion);
            // Unlike the other calculations, this method neither reads nor writes _funciones.
            // Caching happens only through SumaPromedioTipo, which calls it.
            var listaBase = ValorPromedioDias(_codEmpleado, codConceptoBase, mesesAtras, _fechaFinLiquidacion, completarDias);

            if (listaBase == null || listaBase.Any() == false)
                return ret;

            EscribirLog("LISTA DEL CONCEPTO BASE (" + codConceptoBase + ")", listaBase);

            var diasBasePeriodo = listaBase.Sum(x => x.Dias);

            // The start date is chosen the same way as in ValorPromedioIPC: the earliest base
            // start with completarDias, otherwise mesesAtras months before the liquidation end.
            var fechaIniPeriodo = completarDias ? listaBase.Min(x => x.FechaIni) : ObtenerFechaMesesAtras(_fechaFinLiquidacion, mesesAtras);

            foreach (var concepto in lista)
            {
                var listaDet = ValorPromedioDias(_codEmpleado, concepto.CODCONCEPTO, mesesAtras, _fechaFinLiquidacion, false, fechaIniPeriodo, diasBasePeriodo, valorPromedioListaBase: listaBase);

                if (listaDet == null || listaDet.Any() == false)
                    continue;

                EscribirLog("LISTA DEL CONCEPTO (" + concepto.CODCONCEPTO + ")", listaDet, true, default(decimal?), new List<string>() { "Valor" });

                // The grouping also keeps ValorFraccion per year, because the adjusted value below
                // starts from it rather than from Valor.
                var listaAgrupada = listaDet
                    .GroupBy(x => new { x.Fecha.Year })
                    .Select(x => new ValorPeriodoFactor_M()
                    {
                        FechaIni = x.Min(y => y.FechaIni),
                        Fecha = x.Max(y => y.Fecha),
                        Periodo = x.Key.Year,
                        ValorFraccion = x.Sum(y => y.ValorFraccion),
                        Valor = x.Sum(y => y.Valor),
                        Dias = x.Sum(y => y.Dias),
                    })
                    .OrderBy(x => x.Periodo).ToList();

                foreach (var item in listaAgrupada)
                {
                    // For example, a yearly ValorFraccion of 1200 starts at 100 before the factor
                    // loop compounds it year by year up to the liquidation year.
                    item.ValorConIPC = item.ValorFraccion / 12;

                    for (int i = item.Periodo; i < _fechaFinLiquidacion.Year; i++)
                    {
                        var ipc = _liquidacionPrestacionProcesoBD.SeleccionarTablaAjusteDet(1, i, 12);

                        decimal tasaIPC = ipc?.FACTOR ?? 0;

                        item.ValorConIPC += ((item.ValorConIPC * tasaIPC) / _divisorIPC);
                    }

                    // After adjustment, the year's value is weighted by the share of base days
                    // that fall in that year. For example, 100 with 180 base days in the year out
                    // of 360 in total becomes 50. The year's Dias is replaced by that base count.
                    var lista1 = listaBase.Where(x => x.Fecha.Year == item.Periodo);

                    item.Dias = lista1 == null ? 0 : lista1.Sum(x => x.Dias);

                    item.ValorConIPC = (item.ValorConIPC * item.Dias) / diasBasePeriodo;
                }

                ret += listaAgrupada.Sum(x => x.ValorConIPC);

                EscribirLog($"LISTA DEL CONCEPTO AGRUPADA POR PERIODO ({concepto.CODCONCEPTO}). DIASBASEPERIODO: {diasBasePeriodo}", listaAgrupada, true, ret, new List<string>() { "Valor" });
            }

            return ret;
        }

        private decimal ValorPromedioAniosTipo(string codConcepto, int mesesAtras, string codConceptoBase, int tipo)
        {
            string key = string.Format("ValorPromedioAniosTipo({0},{1},{2},{3})", codConcepto, mesesAtras, codConceptoBase, tipo);

            if (_funciones.ContainsKey(key))
                return (decimal)_funciones[key];

            decimal ret;

            // Same caching dispatcher as SumaPromedioTipo, for single-concept averages by years.
            // Types 1, 2 and 3 select the plain, base and factor-adjusted variants, and any other
            // value throws.
            switch (tipo)
            {
                case 1:
                    ret = ValorPromedioAnios(codConcepto, mesesAtras);
                    break;
                case 2:
                    ret = ValorPromedioAniosBase(codConcepto, mesesAtras, codConceptoBase);
                    break;
                case 3:
                    ret = ValorPromedioAniosIPC(codConcepto, mesesAtras, codConceptoBase);
                    break;
                default:
                    throw new ApplicationException(string.Format("Tipo desconocido. Tipo: {0}", tipo));
            }

            _funciones.Add(key, ret);

            return ret;
        }
        #endregion
    }
}
