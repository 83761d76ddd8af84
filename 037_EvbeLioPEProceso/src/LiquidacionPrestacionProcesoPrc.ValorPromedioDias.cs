/*
 * Builds the month-by-month breakdown used to average a pension concept over a period that ends at
 * fechaFin. It reads the employee's salary history for the concept, or filters a preloaded list,
 * and walks backward from fechaFin's month one month per pass. For each month that has records it
 * sums that month's values, counts the days that fall inside the window, and weights the value by
 * days over diasBase. The walk ends after enough days are collected or once it passes the start
 * month. The sum of the returned Valor fields is the average; when a base list is given, days and
 * dates come from that list instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.BD;
using ValorPeriodoFactor_M = FendaNo.Modelo.PE.TO.ValorPeriodoFactor_M_TO;

namespace EvbeLio.PE.Proceso
{
    public partial class LiquidacionPrestacionProcesoPrc : BasePrc
    {
        private List<ValorPeriodoFactor_M> ValorPromedioDias(decimal codEmpleado, string codConcepto, int mesesAtras, DateTime fechaFin, bool completarDias, DateTime? fechaIniMinima = null, int? diasBasePeriodo = null, List<HistoriaSalConsolidada_MPP> valorConceptoListaLocal = null, List<ValorPeriodoFactor_M> valorPromedioListaBase = null, bool acotarValorFraccionEnLimitesRango = false, bool tomarValoresOtrosFondos = true, DateTime? fechaIniIncluirExcluir = null, DateTime? fechaFinIncluirExcluir = null, decimal incluirExcluir = 1M)
        {
            #region Solo se ejecuta para pensiones
            // Only the pension, OT pension and auxilio modes are allowed; any other mode throws
            // before anything is read.
            if (!_esPension && !_esOTPen && !_esAuxilio) throw new ApplicationException("Función Valor Promedio. Solo aplica para pensiones");
            #endregion Solo se ejecuta para pensiones

            #region Instancias
            DateTime fechaIni = ObtenerFechaMesesAtras(fechaFin, mesesAtras);
            // fechaHasta is the last day of fechaFin's month, so history records that end later in
            // that same month still qualify.
            DateTime fechaHasta = new DateTime(fechaFin.Year, fechaFin.Month, DateTime.DaysInMonth(fechaFin.Year, fechaFin.Month));
            // When given, fechaIniMinima replaces the start computed from mesesAtras instead of
            // being compared with it.
            if (fechaIniMinima != null) fechaIni = (DateTime)fechaIniMinima;
            // The DIASL concept carries days rather than money, so its monthly value is recomputed
            // as days inside the window and then used as the day count.
            bool esConceptoDias = (codConcepto == "DIASL");
            List<HistoriaSalConsolidada_MPP> historiaSalLf;
            List<ValorPeriodoFactor_M> valorPromedioLista;
            #endregion Instancias

            #region Obtener Historia Salarial Base
            if (valorConceptoListaLocal == null)
            {
                // Verificar si debe obtener histórico de cuentas FPC adicionales a la principal
                tomarValoresOtrosFondos = tomarValoresOtrosFondos && _conceptosAfectadosPorFondosPrivados.Contains(_codFactor);

                // This reads the history from storage only when the caller did not preload it; the
                // preloaded branch filters by concept and end date instead.
                historiaSalLf = SeleccionarHistoriaSalarialPension(codEmpleado, _codPrestacion,codConcepto, fechaHasta: fechaHasta, tomarValoresOtrosFondos: tomarValoresOtrosFondos);
            }
            else
            {
                // Usa la historia salarial del concepto obtenida fuera del ciclo del concepto
                // La fecha fin vigente para valor promedio siempre se obtiene del fin de mes actual
                historiaSalLf = valorConceptoListaLocal.Where(x => x.CODCONCEPTO == codConcepto && x.FECHAFIN <= fechaHasta).ToList();
            }

            valorPromedioLista = new List<ValorPeriodoFactor_M>();
            // With no history the loop is skipped and an empty list is returned.
            if (historiaSalLf != null && historiaSalLf.Any())
            {
                // fechaTemp is the month being processed; it starts at the first day of
                // fechaHasta's month and moves back one month per pass.
                DateTime fechaTemp = new DateTime(fechaHasta.Year, fechaHasta.Month, 1);
                int i = 0;
                int dias = 0;
                // The default base is 30 days per month, so 6 months gives 180; diasBasePeriodo
                // overrides it.
                int diasBase = (30 * mesesAtras);
                if (diasBasePeriodo != null) diasBase = (int)diasBasePeriodo;
                #endregion Obtener Historia Salarial Base

                #region Obtener Periodos
                ValorPeriodoFactor_M valorPeriodoItem;
                ValorPeriodoFactor_M VPFLocal;
                do
                {
                    i += 1;
                    // 1200 passes equal 100 years of months, a hard stop if the end condition is
                    // never met.
                    if (i > 1200) break; // Romper ciclo si se alcanza las 100 años atrás

                    valorPeriodoItem = new ValorPeriodoFactor_M();
                    valorPeriodoItem.FechaIni = new DateTime(fechaTemp.Year, fechaTemp.Month, 1);
                    // Without completarDias the oldest month starts at fechaIni rather than at day
                    // 1.
                    if (!completarDias) valorPeriodoItem.FechaIni = (fechaIni > valorPeriodoItem.FechaIni ? fechaIni : valorPeriodoItem.FechaIni);
                    valorPeriodoItem.Fecha = new DateTime(fechaTemp.Year, fechaTemp.Month, DateTime.DaysInMonth(fechaTemp.Year, fechaTemp.Month));
                    // The newest month ends at fechaFin when fechaFin falls before the month's
                    // last day.
                    valorPeriodoItem.Fecha = (fechaFin < valorPeriodoItem.Fecha ? fechaFin : valorPeriodoItem.Fecha);

                    if (esConceptoDias)
                    {
                        // A non-null result replaces the period end as the upper bound when
                        // counting DIASL days.
                        DateTime? fechaBisiesto = FechaCorregidaBisiesto(fechaFin);

                        // Agrupar registros por año y mes
                        VPFLocal = historiaSalLf.Where(x => x.FECHAFIN.ToString("yyyyMM") == fechaTemp.ToString("yyyyMM") && x.VALOR > 0).Select(x => new ValorPeriodoFactor_M
                        {
                            FechaIni = x.FECHAINI,
                            Fecha = x.FECHAFIN,
                            Valor = (decimal)Fecha.DiferenciaDias(x.FECHAINI > valorPeriodoItem.FechaIni ? x.FECHAINI : valorPeriodoItem.FechaIni, x.FECHAFIN < (fechaBisiesto ?? valorPeriodoItem.Fecha) ? x.FECHAFIN : (fechaBisiesto ?? valorPeriodoItem.Fecha)),
                            Extendido = x.EXTENDIDO, 
                            FechaIniOriginal = x.FECHAINIORIGINAL, 
                            FechaFinOriginal = x.FECHAFINORIGINAL, 
                            ValorOriginal = x.VALORORIGINAL
                        }
                        ).GroupBy(x => new { FechaYYYYMM = x.Fecha.ToString("yyyyMM") }
                        ).Select(x => new ValorPeriodoFactor_M
                        {
                            FechaIni = x.Min(y => y.FechaIni),
                            Fecha = x.Max(y => y.Fecha),
                            Valor = x.Sum(y => y.Valor),
                            Extendido = x.LastOrDefault().Extendido,
                            FechaIniOriginal = x.Min(y => y.FechaIniOriginal), 
                            FechaFinOriginal = x.Max(y => y.FechaFinOriginal),
                            ValorOriginal = x.Sum(y => y.ValorOriginal)
                        }).FirstOrDefault();
                    }
                    else
                    {
                        // Agrupar registros por año y mes
                        VPFLocal = historiaSalLf.Where(x => x.FECHAFIN.ToString("yyyyMM") == fechaTemp.ToString("yyyyMM")).Select(x => new ValorPeriodoFactor_M
                        {
                            FechaIni = x.FECHAINI,
                            Fecha = x.FECHAFIN,
                            Valor = x.VALOR,
                            Extendido = x.EXTENDIDO, 
                            FechaIniOriginal = x.FECHAINIORIGINAL,
                            FechaFinOriginal = x.FECHAFINORIGINAL, 
                            ValorOriginal = x.VALORORIGINAL
                        }
                        ).GroupBy(x => new { FechaYYYYMM = x.Fecha.ToString("yyyyMM") }
                        ).Select(x => new ValorPeriodoFactor_M
                        {
                            FechaIni = x.Min(y => y.FechaIni),
                            Fecha = x.Max(y => y.Fecha),
                            Valor = x.Sum(y => y.Valor),
                            Extendido = x.LastOrDefault().Extendido,
                            FechaIniOriginal = x.Min(y => y.FechaIniOriginal),
                            FechaFinOriginal = x.Max(y => y.FechaFinOriginal),
                            ValorOriginal = x.Sum(y => y.ValorOriginal)
                        }).FirstOrDefault();
                    }

                    // Months with no records produce no entry, and the walk simply goes on to the
                    // previous month.
                    if (VPFLocal != null)
                    {
                        #region Excluir valores dentro del rango de fechas indicado
                        bool incluirValor = false;
                        // Mode 2 excludes a range: a month whose end date lies inside the given
                        // range keeps its entry but with a zero value. DIASL is never excluded,
                        // and the default mode 1 changes nothing here.
                        if (!esConceptoDias && incluirExcluir == 2 && fechaIniIncluirExcluir!=null && fechaFinIncluirExcluir!=null)
                        {
                            if (VPFLocal.Fecha >= (DateTime)fechaIniIncluirExcluir && VPFLocal.Fecha <= (DateTime)fechaFinIncluirExcluir)
                            {
                                VPFLocal.Valor = 0;
                            }
                        }
                        #endregion

                        #region Obtener Valor Periodo
                        // Without a base list, the days come from the overlap between the records
                        // and this month's window.
                        if (valorPromedioListaBase == null)
                        {
                            DateTime fechaValorPromedioIni = VPFLocal.FechaIni > valorPeriodoItem.FechaIni ? VPFLocal.FechaIni : valorPeriodoItem.FechaIni;
                            DateTime fechaValorPromedioFin = VPFLocal.Fecha < valorPeriodoItem.Fecha ? VPFLocal.Fecha : valorPeriodoItem.Fecha;
                            dias = esConceptoDias ? Convert.ToInt32(VPFLocal.Valor) : Fecha.DiferenciaDias(fechaValorPromedioIni, fechaValorPromedioFin);
                            // A negative day count, which occurs when the overlap is empty, is
                            // counted as zero.
                            dias = dias <= 0 ? 0 : dias;

                            // Ajuste para Completar días en el periodo inicial
                            int diasAcumulados = valorPromedioLista.Sum(x => x.Dias);
                            // Only the month that would push the running total past diasBase is
                            // trimmed, so the total ends at exactly diasBase.
                            if (completarDias && diasAcumulados + dias > diasBase)
                            {
                                int diasMesAjuste = DateTime.DaysInMonth(fechaTemp.Year, fechaTemp.Month);
                                // The days are capped at the month's length: 30 on the 30-day
                                // calendar, February at its real length (28 or 29), so records
                                // that overlap past a month never move the start past its end.
                                // February's days are then counted by calendar difference plus
                                // one rather than with DiferenciaDias.
                                int diasAjustaFix = Math.Min(dias, fechaTemp.Month == 2 ? diasMesAjuste : 30);
                                // Example: with 170 days accumulated, a base of 180 and 30 new
                                // days, 170+30-180+1 gives 21, so the month is counted from day
                                // 21.
                                int diasNecesarios = (diasAcumulados + diasAjustaFix) - diasBase + 1;
                                // If the month is shorter than 30 days, the result can be zero or
                                // negative; it is raised to day 1.
                                if (diasNecesarios <= 0) diasNecesarios = 1;

                                // In a 28-day February with 170 days accumulated, the cap gives
                                // 28, and 170+28-180+1 = 19, so counting starts on Feb 19.
                                fechaValorPromedioIni = new DateTime(fechaTemp.Year, fechaTemp.Month, diasNecesarios);

                                // For that February, (Feb 28 - Feb 19) + 1 gives 10 days, which
                                // brings the total to exactly 180.
                                if (fechaTemp.Month == 2)
                                    dias = (fechaValorPromedioFin - fechaValorPromedioIni).Days + 1;
                                else
                                    dias = Fecha.DiferenciaDias(fechaValorPromedioIni, fechaValorPromedioFin);
                                
                                // The item's start only moves forward, never before the month
                                // window set above.
                                valorPeriodoItem.FechaIni = fechaValorPromedioIni > valorPeriodoItem.FechaIni ? fechaValorPromedioIni : valorPeriodoItem.FechaIni;
                            }
                            incluirValor = true;
                        }
                        else
                        {
                            // Obtener base
                            ValorPeriodoFactor_M valorPromedioItem = valorPromedioListaBase.Where(x => x.Fecha.ToString("yyyyMM") == fechaTemp.ToString("yyyyMM")).Select(x => new ValorPeriodoFactor_M
                            {
                                FechaIni = x.FechaIni,
                                Fecha = x.Fecha,
                                Dias = x.Dias
                            }
                            ).GroupBy(x => new { FechaYYYYMM = x.Fecha.ToString("yyyyMM") }
                            ).Select(x => new ValorPeriodoFactor_M
                            {
                                FechaIni = x.Min(y => y.FechaIni),
                                Fecha = x.Max(y => y.Fecha),
                                Dias = x.Sum(y => y.Dias)
                            }).FirstOrDefault();

                            // A month missing from the base list is dropped even when it has
                            // history values.
                            if (valorPromedioItem != null)
                            {
                                valorPeriodoItem.FechaIni = valorPromedioItem.FechaIni;
                                valorPeriodoItem.Fecha = valorPromedioItem.Fecha;
                                dias = valorPromedioItem.Dias;
                                incluirValor = true;
                            }
                        }

                        if (incluirValor)
                        {
                            valorPeriodoItem.Dias = dias;
                            // ValorFraccion keeps the month's full value, while Valor below
                            // receives the weighted share.
                            valorPeriodoItem.ValorFraccion = VPFLocal.Valor;

                            // Only the months at the range edges, the one starting at fechaIni or
                            // ending at fechaFin, are prorated.
                            if (acotarValorFraccionEnLimitesRango && (valorPeriodoItem.FechaIni == fechaIni || valorPeriodoItem.Fecha == fechaFin))
                            {
                                int diasValIni = Fecha.DiferenciaDias(valorPeriodoItem.FechaIni, valorPeriodoItem.Fecha);
                                diasValIni = (diasValIni <= 0) ? 0 : diasValIni;
                                // Example: a partial month with 15 counted days keeps 15/30 of its
                                // value.
                                valorPeriodoItem.ValorFraccion = valorPeriodoItem.ValorFraccion * diasValIni / 30;
                            }

                            // Example: 3,000,000 over 30 days with a base of 180 gives 500,000. A
                            // base of zero yields zero instead of a division error.
                            valorPeriodoItem.Valor = diasBase > 0 ? VPFLocal.Valor * dias / diasBase : 0;
                            valorPeriodoItem.Extendido = VPFLocal.Extendido;
                            valorPeriodoItem.FechaIniOriginal = VPFLocal.FechaIniOriginal;
                            valorPeriodoItem.FechaFinOriginal = VPFLocal.FechaFinOriginal;
                            valorPeriodoItem.ValorOriginal = VPFLocal.ValorOriginal;
                            valorPromedioLista.Add(valorPeriodoItem);
                        }
                        #endregion Obtener Valor Periodo
                    }

                    // The test below runs after this step, so the non-completing check compares
                    // the month about to be processed against fechaIni's month.
                    fechaTemp = fechaTemp.AddMonths(-1);
                } while (!(
                    (completarDias && valorPromedioLista.Sum(x => x.Dias) >= diasBase)
                    ||
                    (!completarDias && new DateTime(fechaIni.Year, fechaIni.Month, 1) > fechaTemp)
                    ));
                #endregion Obtener Periodos
            }
            // Entries run from the newest month to the oldest, in the order they were added.
            return valorPromedioLista;
        }
    }
}
