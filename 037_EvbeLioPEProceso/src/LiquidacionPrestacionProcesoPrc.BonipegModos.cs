/*
 * Computes the BONIPEG amount for a benefit settlement by pairing the employee's BONIPEG payments
 * with the monthly periods of a base concept. Bonipeg2 splits those base periods into 360-day
 * blocks counted backwards from the latest one. It sums the BONIPEG payments that fall inside each
 * block, prorates each block by calendar year, and can adjust the amounts by inflation or
 * day-weight them. IndemnizacionBonipegModo chooses between two indemnization calculations by
 * mode. Both methods cache their result in the shared _funciones dictionary, keyed by a string of
 * the method name and its arguments, so repeated calls return the first value.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using ValorPeriodoFactor_M = FendaNo.Modelo.PE.TO.ValorPeriodoFactor_M_TO;

namespace EvbeLio.PE.Proceso
{
    public partial class LiquidacionPrestacionProcesoPrc : BasePrc
    {
        private decimal Bonipeg2(int mesesAtras, string codConceptoBase, bool completarDias)
        {
            // The key includes every argument, so each combination of months, base concept and
            // day-completion flag gets its own cached value, including a cached zero from the
            // early exits below.
            string func = string.Format(string.Format("Bonipeg2({0},{1},{2})", mesesAtras, codConceptoBase, completarDias), new object[] { });
            if (_funciones.ContainsKey(func))
                return (decimal)_funciones[func];

            decimal vToReturn = 0;
            string codConcepto = "BONIPEG";

            // The first unfiltered read only decides whether the employee has any BONIPEG history
            // at all; the filtered read further down is the one that is summed.
            var dpSalariales = _liquidacionPrestacionProcesoBD.SeleccionarHistoriaSalarialPension(_codEmpleado, codConcepto);
            if (dpSalariales == null || !dpSalariales.Any())
            {
                _funciones.Add(func, vToReturn);
                return vToReturn;
            }

            // Picks the earliest BONIPEG FECHAFIN after _fechaFinLiquidacion, falling back to
            // _fechaFinLiquidacion itself, and uses it as the upper limit for the base-concept
            // query.
            var fechaIniLiquidacion = dpSalariales.OrderBy(x => x.FECHAFIN).FirstOrDefault(x => x.FECHAFIN > _fechaFinLiquidacion)?.FECHAFIN ?? _fechaFinLiquidacion;
            var fechaIniMinima = ObtenerFechaMesesAtras(_fechaFinLiquidacion, mesesAtras);

            var tabla = ValorPromedioDias(_codEmpleado, codConceptoBase, mesesAtras, fechaIniLiquidacion, completarDias, fechaIniMinima, null, null, null, false, true);

            if (tabla == null || !tabla.Any())
            {
                _funciones.Add(func, vToReturn);
                return vToReturn;
            }

            EscribirLog(string.Format("LISTA DEL CONCEPTO BASE ({0}). FECHAFINLIQUIDACION: {1:yyyy-MM-dd}", codConceptoBase, fechaIniLiquidacion), tabla, true);

            // The lower bound is recomputed from the base-concept rows actually returned, then
            // clamped so no BONIPEG payment before 2017-01-01 is ever included.
            var fechaMinimaConceptoBase = tabla.Min(x => x.FechaIni);
            fechaIniMinima = fechaMinimaConceptoBase;
            fechaIniMinima = fechaIniMinima >= new DateTime(2017, 1, 1) ? fechaIniMinima : new DateTime(2017, 1, 1);

            dpSalariales = _liquidacionPrestacionProcesoBD.SeleccionarHistoriaSalarialPension(_codEmpleado, codConcepto, fechaIniMinima, fechaIniLiquidacion);

            if (dpSalariales == null || !dpSalariales.Any())
            {
                _funciones.Add(func, vToReturn);
                return vToReturn;
            }

            EscribirLog(string.Format("LISTA DEL CONCEPTO ({0})", codConcepto), dpSalariales.Select(x => new ValorPeriodoFactor_M() { FechaIni = x.FECHAINI, Fecha = x.FECHAFIN, Valor = x.VALOR }).ToList(), true);

            //1. Iteramos los periodos mensuales del concepto base para construir fracciones contra los pagos del concepto.
            var finalEmpleadoHistoria = new Dictionary<ValorPeriodoFactor_M, List<ValorPeriodoFactor_M>>();
            var periodo = new List<ValorPeriodoFactor_M>();
            DateTime fechaFinFraccion;
            int acumuladoDiasSalario = 0, dias, diasValidos;
            decimal valor = 0;

            // Blocks are built from newest to oldest, and fechaFinFraccion holds the end of the
            // block currently being filled.
            fechaFinFraccion = tabla.Max(x => x.Fecha);
            foreach (var itemSalariales in tabla.OrderByDescending(x => x.Fecha))
            {
                var fechaIniFraccion = itemSalariales.FechaIni;

                var aumentarDiasAlPeriodo = 0;
                dias = itemSalariales.Dias;
                // When a month would push the block past 360 days, only part of it is kept, on a
                // 30-day month basis. Example: 340 accumulated plus a 30-day month gives 10 extra
                // days, so the start moves 10 days forward, 20 days count, and the block closes at
                // 360.
                if (acumuladoDiasSalario + dias > 360)
                {

                    aumentarDiasAlPeriodo = acumuladoDiasSalario + dias - 360;
                    fechaIniFraccion = Fecha.SumaDias30(itemSalariales.FechaIni, aumentarDiasAlPeriodo);
                    dias = 30 - aumentarDiasAlPeriodo;
                }
                acumuladoDiasSalario += dias;

                //Datos para calculo de dias cuando el Salario supera la fecha de retiro
                diasValidos = dias;
                // A month that ends after the settlement end date counts only the days from its
                // start up to that date, and never fewer than zero.
                if (itemSalariales.Fecha > _fechaFinLiquidacion)
                {
                    diasValidos = Fecha.DiferenciaDias(fechaIniFraccion, _fechaFinLiquidacion);
                    diasValidos = diasValidos > 0 ? diasValidos : 0;
                }

                periodo.Add(new ValorPeriodoFactor_M()
                {
                    FechaIni = fechaIniFraccion,
                    Fecha = itemSalariales.Fecha,
                    Dias = dias,
                    DiasValidos = diasValidos,
                    Periodo = 1
                });

                if (acumuladoDiasSalario >= 360)
                {
                    // The block's value is the sum of BONIPEG payments whose FECHAFIN lies within
                    // the block, inclusive at both ends.
                    var subTotal = dpSalariales.Where(x => x.FECHAFIN >= fechaIniFraccion && x.FECHAFIN <= fechaFinFraccion).Sum(x => x.VALOR);
                    valor = subTotal;
                    finalEmpleadoHistoria.Add(new ValorPeriodoFactor_M() { FechaIni = fechaIniFraccion, Fecha = fechaFinFraccion, Valor = valor, Periodo = 2 }, periodo);

                    // The next block ends the day before this one started, and the day counter
                    // restarts at the overflow days cut from the month above.
                    fechaFinFraccion = fechaIniFraccion.AddDays(-1);
                    periodo = new List<ValorPeriodoFactor_M>();

                    acumuladoDiasSalario = aumentarDiasAlPeriodo;
                }
            }
            // Leftover months that do not fill 360 days form a final block reaching back to
            // fechaIniMinima, so older payments still get summed.
            if (acumuladoDiasSalario < 360)
            {
                var subTotal = dpSalariales.Where(x => x.FECHAFIN >= fechaIniMinima && x.FECHAFIN <= fechaFinFraccion).Sum(x => x.VALOR);
                valor = subTotal;
                finalEmpleadoHistoria.Add(new ValorPeriodoFactor_M() { FechaIni = fechaIniMinima, Fecha = fechaFinFraccion, Valor = valor, Periodo = 2 }, periodo);
            }

            foreach (var item in finalEmpleadoHistoria)
            {
                var l = item.Value.OrderBy(x => x.Fecha).ToList();
                l.Add(item.Key);
                EscribirLog("LISTA DEL CONCEPTO. IDENTIFICACION DE FRACCIONES (" + codConcepto + ")", l, true);
            }

            //Calculamos el valor por periodo de cada año que haya en la operación y generamos una tabla (Periodo, Concepto, Reconocimiento)
            var empleadoHistoria = new List<ValorPeriodoFactor_M>();
            decimal valorConIPC = default(decimal);

            foreach (var item in finalEmpleadoHistoria)
            {
                var encabezado = item.Key;
                var detalle = item.Value;

                // Each block is spread over every calendar year it touches, so a block from
                // mid-2018 to mid-2019 produces one row for 2018 and one for 2019.
                for (int periodoItem = encabezado.FechaIni.Year; periodoItem <= encabezado.Fecha.Year; periodoItem++)
                {
                    // Only months ending in that year and on or before the settlement end date
                    // contribute their valid days.
                    var diasValidosPeriodo = detalle.Where(x => x.Fecha.Year == periodoItem && x.Fecha <= _fechaFinLiquidacion).Sum(x => x.DiasValidos);
                    dias = diasValidosPeriodo;
                    valor = encabezado.Valor;
                    valorConIPC = valor;
                    if (dias > 0)
                    {
                        // Example: a block value of 1,200,000 with 180 days gives 600,000 when
                        // mesesAtras is 1, and 1,200,000 × 180 / 360 / 12 = 50,000 otherwise. With
                        // zero days, the full block value is kept unprorated and Dias is recorded
                        // as 0.
                        if (mesesAtras == 1)
                            valor = encabezado.Valor * (int)dias / (int)360;
                        else
                            valor = encabezado.Valor * (int)dias / (int)360 / (int)12;

                        //Se procede a aplicar los IPCs respectivos a partir del último IPC del periodo hasta el periodo en el que se realizó la división
                        //Nuevo requerimiento (aplicar IPCs cuando la división es superior a un año)

                        valorConIPC = valor;

                        if (mesesAtras > 12)
                        {
                            // Adjusts the amount once for each year from the row's year up to the
                            // year before the settlement ends, so a row in the settlement year
                            // itself is not adjusted.
                            for (int periodoIPC = periodoItem; periodoIPC < _fechaFinLiquidacion.Year; periodoIPC++)
                            {
                                // A missing adjustment row yields a factor of 0, which leaves the
                                // value unchanged for that year.
                                decimal ipcPeriodo = _liquidacionPrestacionProcesoBD.SeleccionarTablaAjusteDet(1, periodoIPC, 12)?.FACTOR ?? 0;
                                // Compounds year over year: each pass multiplies the running value
                                // by (1 + factor / _divisorIPC).
                                valorConIPC += (valorConIPC * ipcPeriodo) / _divisorIPC;
                            }
                        }
                    }
                    empleadoHistoria.Add(new ValorPeriodoFactor_M()
                    {
                        Periodo = periodoItem,
                        FechaIni = encabezado.FechaIni,
                        Fecha = encabezado.Fecha,
                        Dias = dias,
                        Valor = valor,
                        ValorConIPC = valorConIPC
                    });
                }
            }
            //TERMINA EL CÁLCULO DEL IPC
            EscribirLog("LISTA DEL CONCEPTO PROCESADO POR PERIODO (" + codConcepto + ")", empleadoHistoria, true);

            dias = empleadoHistoria.Sum(x => x.Dias);

            int diasDenominador = 0;
            // Day-weighting applies only when mesesAtras is 120; each row then contributes its
            // inflation-adjusted value in proportion to its share of the total days.
            if (mesesAtras == 120)
                diasDenominador = dias;

            if (diasDenominador > 0)
            {
                foreach (var item in empleadoHistoria)
                {
                    item.ValorFinal = (item.ValorConIPC * (decimal)item.Dias) / diasDenominador;
                }
            }
            // ValorFinal is assigned in this method only in the 120-month branch above.
            vToReturn = empleadoHistoria.Sum(x => x.ValorFinal);

            EscribirLog(string.Format("LISTA DEL CONCEPTO AGRUPADO POR PERIODO ({0}). DIAS FINAL: {1}", codConcepto, dias), empleadoHistoria.OrderBy(x => x.Periodo).ToList(), true, vToReturn);

            _funciones.Add(func, vToReturn);
            return vToReturn;
        }

        /// <summary>
        /// Delegates to IndemnizacionBonipeg for mode 1 and to IndemnizacionBonipeg2 for mode 2,
        /// caching the result under a key built from the base concept and mode.
        /// </summary>
        private decimal IndemnizacionBonipegModo(string codConceptoBase, int modo)
        {
            string func = string.Format(string.Format("IndemnizacionBonipegModo({0},{1})", codConceptoBase, modo), new object[] { });
            if (_funciones.ContainsKey(func))
                return (decimal)_funciones[func];

            // Any other mode throws before anything is cached, so an invalid call never leaves an
            // entry in _funciones.
            if (modo != 1 && modo != 2)
                throw new ApplicationException("Modo desconocido. Valores admitidos: 1 (Función vieja), 2 (Función nueva)");

            decimal vToReturn = 0;
            if (modo == 1)
                vToReturn = IndemnizacionBonipeg(codConceptoBase);
            else
                vToReturn = IndemnizacionBonipeg2(codConceptoBase);

            _funciones.Add(func, vToReturn);
            return vToReturn;
        }
    }
}
