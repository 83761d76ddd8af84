/*
 * Computes a percentage-based amount from BONIPEG salary history, alongside two smaller helpers.
 * IndemnizacionBonipegPorcentaje reads the employee's consolidated salary history and gets day
 * counts for a base concept through ValorPromedioDias. It then walks back month by month to cut
 * the BONIPEG history into windows of up to 360 valid days, splits each window by calendar year,
 * compounds each year's share with adjustment-table factors and applies the percentage.
 * SalarioOtrosFondos totals private-fund salaries for the current pension or OT benefit, and
 * FechaCorregidaBisiesto maps a leap-year Feb 28 to Feb 29 when configuration allows it. The first
 * two share the _funciones dictionary as a per-instance result cache, so a repeated call returns
 * the first stored result.
 */
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Security.Policy;
using FendaNo.Modelo.PE;
using ValorPeriodoFactor_M = FendaNo.Modelo.PE.TO.ValorPeriodoFactor_M_TO;
using HistoriaOTFondoPrivado_M = EvbeLio.PE.Modelo.HistoriaOTFondoPrivado_M;
using HistoriaSalConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaSalConsolidada_MPP;


namespace EvbeLio.PE.Proceso
{
    public partial class LiquidacionPrestacionProcesoPrc : BasePrc
    {
        /// <summary>
        /// Fraccionamiento en años
        /// </summary>
        /// <param name="codConceptoBase"></param>
        /// <param name="porcentaje"></param>
        /// <returns></returns>
        private decimal IndemnizacionBonipegPorcentaje(string codConceptoBase, decimal porcentaje)
        {
            // The cache key embeds both arguments, so each concept and percentage pair is computed
            // once; later calls with the same pair return the stored decimal.
            string eValorFuncion = string.Format(string.Format("IndemnizacionBonipegPorcentaje({0},{1})", codConceptoBase, porcentaje), new object[] { });

            if (_funciones.ContainsKey(eValorFuncion))
            {
                return ((decimal)_funciones[eValorFuncion]);
            }
            decimal eBonipeg = 0;

            String eCodConcepto = "BONIPEG";

            List<HistoriaSalConsolidada_MPP> eHistoriaSalConsolidadaBase = CargarHistoriaSalarialLocal(_codEmpleado);
            // Every early exit stores 0 under the key before returning, so an empty history is not
            // reloaded on later calls with the same arguments.
            if (eHistoriaSalConsolidadaBase == null || (eHistoriaSalConsolidadaBase != null && !eHistoriaSalConsolidadaBase.Any()))
            {
                _funciones.Add(eValorFuncion, eBonipeg);
                return eBonipeg;
            }

            // Fixed lower bound: it is passed to ValorPromedioDias, and the backward month walk
            // below stops once it reaches this date.
            DateTime eFechaIniLaboral = new DateTime(2017, 1, 1);

            // The latest end date across the whole history, of any concept, becomes the end date
            // for the base-concept lookup.
            DateTime eFechaFinLiquidacion = eHistoriaSalConsolidadaBase.Max(x => x.FECHAFIN);

            // Supplies the base-concept periods whose Fecha, FechaIni and Dias fill the 360-day
            // windows below; their values are only logged.
            List<ValorPeriodoFactor_M> liquidacionPromedio = ValorPromedioDias(
                _codEmpleado,
                codConceptoBase,
                12,
                eFechaFinLiquidacion,
                false,
                eFechaIniLaboral,
                null,
                eHistoriaSalConsolidadaBase,
                null,
                false,
                true,
                null, null);

            if (liquidacionPromedio == null || (liquidacionPromedio != null && !liquidacionPromedio.Any()))
            {
                _funciones.Add(eValorFuncion, eBonipeg);
                return eBonipeg;
            }
            EscribirLog(string.Format("LISTA DEL CONCEPTO BASE ({0}). FECHAFINLIQUIDACION: {1:yyyy-MM-dd}", codConceptoBase, eFechaFinLiquidacion)
                , liquidacionPromedio, true);

            // From here the history holds BONIPEG rows only, and the base-concept data lives in
            // liquidacionPromedio.
            eHistoriaSalConsolidadaBase = eHistoriaSalConsolidadaBase.Where(x => x.CODCONCEPTO == eCodConcepto).ToList();
            if (eHistoriaSalConsolidadaBase == null || (eHistoriaSalConsolidadaBase != null && !eHistoriaSalConsolidadaBase.Any()))
            {
                _funciones.Add(eValorFuncion, eBonipeg);
                return eBonipeg;
            }

            EscribirLog($"LISTA DEL CONCEPTO ({eCodConcepto})", eHistoriaSalConsolidadaBase.Select(x => new ValorPeriodoFactor_M()
            {
                FechaIni = x.FECHAINI,
                Fecha = x.FECHAFIN,
                Valor = x.VALOR
            }).ToList(), true);

            // Each key summarises one window: FechaIni is its earliest month start, Fecha its end
            // and Valor the BONIPEG sum inside it. The value is the list of month fractions that
            // built the window.
            Dictionary<
                ValorPeriodoFactor_M,
                List<ValorPeriodoFactor_M>> eConjuntoFraccionesEn360Dias = new Dictionary<
                                                                            ValorPeriodoFactor_M,
                                                                            List<ValorPeriodoFactor_M>>();
            List<ValorPeriodoFactor_M> fraccionPeriodoValor = new List<ValorPeriodoFactor_M>();
            // Start of the most recently closed window. It stays null until the first window is
            // built, so the first window ends at the latest BONIPEG date.
            DateTime? fechaIniFraccion = null;

            DateTime fechaIniLabMax = eHistoriaSalConsolidadaBase.Max(x => x.FECHAFIN);

            // Newest first, so windows are cut backwards in time and each one ends the day before
            // the previous one began.
            foreach (var itemBONIPEG in eHistoriaSalConsolidadaBase.OrderByDescending(x => x.FECHAFIN))
            {
                bool esBONIPEG2018 = itemBONIPEG.FECHAFIN.Year == 2018;

                // A non-2018 row whose end date lies after the last window start is already
                // covered by that window and is skipped; 2018 rows always open a new window.
                if (fechaIniFraccion.HasValue && !esBONIPEG2018 && fechaIniFraccion.Value < itemBONIPEG.FECHAFIN)
                {
                    continue;
                }

                 DateTime fechaIniFraccionMes = fechaIniFraccion.HasValue ? fechaIniFraccion.Value.AddDays(-1) : fechaIniLabMax;
                DateTime fechaFraccionMesInicio = fechaIniFraccionMes;
                int diasEven = 0;
                
                // Each pass takes one calendar month. For example, a window ending on the 15th of
                // a month gets a first fraction from the 1st to the 15th, and the next fraction
                // ends on the last day of the month before.
                while (fechaFraccionMesInicio > eFechaIniLaboral)
                {
                    ValorPeriodoFactor_M fraccionMes = new ValorPeriodoFactor_M()
                    {
                        Fecha = fechaFraccionMesInicio,
                        Periodo = 1
                    };
                    fraccionMes.FechaIni = new DateTime(fraccionMes.Fecha.Year, fraccionMes.Fecha.Month, 1);
                    var eDiasClcPeriodo = Fecha.DiferenciaDias(fraccionMes.FechaIni, fraccionMes.Fecha);

                    List<ValorPeriodoFactor_M> liquidacionPeriodo = liquidacionPromedio.Where(x => x.Fecha >= fraccionMes.FechaIni && x.Fecha <= fraccionMes.Fecha).ToList();
                    if (liquidacionPeriodo != null && liquidacionPeriodo.Any())
                    {
                        foreach (ValorPeriodoFactor_M item in liquidacionPeriodo ?? new List<ValorPeriodoFactor_M>())
                        {
                            // Dias adds the full days of each overlapping base period, while
                            // DiasValidos below counts only the part that lies inside this month.
                            fraccionMes.Dias += item.Dias; //Calendario
                            if (item.FechaIni == fraccionMes.FechaIni && item.Fecha == fraccionMes.Fecha)
                                fraccionMes.DiasValidos += item.Dias; //Validos
                            else
                            {
                                // For a partial match, only the overlap of the two ranges is
                                // counted: the later of the two starts up to the earlier of the
                                // two ends.
                                DateTime dateIni = item.FechaIni > fraccionMes.FechaIni ? item.FechaIni : fraccionMes.FechaIni;
                                DateTime dateFin = item.Fecha < fraccionMes.Fecha ? item.Fecha : fraccionMes.Fecha;
                                fraccionMes.DiasValidos += Fecha.DiferenciaDias(dateIni, dateFin);
                            }
                        }
                    }
                    diasEven += fraccionMes.DiasValidos;
                    // Trims the month that crosses 360. If the total reaches 370 on a month with
                    // 30 valid days, 10 days are excluded, DiasValidos drops to 20 and FechaIni
                    // moves forward by 10 days through Fecha.SumaDias30.
                    if (diasEven > 360)
                    {
                        var diasExcl1 = diasEven - 360;
                        fraccionMes.FechaIni = Fecha.SumaDias30(fraccionMes.FechaIni, diasExcl1);
                        fraccionMes.DiasValidos = fraccionMes.DiasValidos - diasExcl1;
                    }
                    fraccionPeriodoValor.Add(fraccionMes);
                    fechaFraccionMesInicio = fraccionMes.FechaIni.AddDays(-1);
                    // Closing a full window sums the BONIPEG rows ending between its start and the
                    // current row's end. Years up to 2018 are excluded unless the current row is
                    // itself from 2018, and the month walk then stops.
                    if (diasEven >= 360)
                    {
                        fechaIniFraccion = fraccionPeriodoValor.Min(x => x.FechaIni);
                        var valorFraccion360 = eHistoriaSalConsolidadaBase.Where(
                                x => x.FECHAFIN >= fechaIniFraccion &&
                                x.FECHAFIN <= itemBONIPEG.FECHAFIN &&
                                (!esBONIPEG2018 ? x.FECHAFIN.Year > 2018 : true)
                            )?.Sum(x => x.VALOR) ?? 0;
                        eConjuntoFraccionesEn360Dias.Add(
                            new ValorPeriodoFactor_M()
                            {
                                FechaIni = fechaIniFraccion.Value,
                                Fecha = fechaIniFraccionMes,
                                Valor = valorFraccion360,
                                Periodo = 2
                            },
                            fraccionPeriodoValor
                        );
                        fraccionPeriodoValor = new List<ValorPeriodoFactor_M>();
                        break;
                    }
                }
                //un bonipeg con menos de 360 dias
                if (diasEven < 360 && fraccionPeriodoValor.Any())
                {
                    // Reached when the walk hits the fixed lower bound before collecting 360 days;
                    // the partial window is stored with the same BONIPEG sum rule.
                    fechaIniFraccion = fraccionPeriodoValor.Min(x => x.FechaIni);
                    var valorFraccion360 = eHistoriaSalConsolidadaBase.Where(
                            x => x.FECHAFIN >= fechaIniFraccion &&
                            x.FECHAFIN <= itemBONIPEG.FECHAFIN &&
                            (!esBONIPEG2018 ? x.FECHAFIN.Year > 2018 : true)
                        )?.Sum(x => x.VALOR) ?? 0;
                    eConjuntoFraccionesEn360Dias.Add(
                        new ValorPeriodoFactor_M()
                        {
                            FechaIni = fechaIniFraccion.Value,
                            Fecha = fechaIniFraccionMes,
                            Valor = valorFraccion360,
                            Periodo = 2
                        },
                        fraccionPeriodoValor
                    );
                }
            }                

            // Logging only: each window's months in date order, followed by the window's summary
            // row.
            foreach (var item in eConjuntoFraccionesEn360Dias.OrderBy(x => x.Key.Fecha))
            {
                List<ValorPeriodoFactor_M> lstLiqB = item.Value.OrderBy(x => x.Fecha).ToList();
                lstLiqB.Add(item.Key);
                EscribirLog($"LISTA DEL CONCEPTO. IDENTIFICACION DE FRACCIONES de 360 DIAS ({eCodConcepto})", lstLiqB, true);
            }

            List<ValorPeriodoFactor_M> valorBonificacionesPrestacionales = new List<ValorPeriodoFactor_M>();
            decimal valorConIPC = 0;

            foreach (var item in eConjuntoFraccionesEn360Dias)
            {
                ValorPeriodoFactor_M fraccion360 = item.Key;
                fraccionPeriodoValor = item.Value;

                // A window that spans two calendar years yields one row per year, each counting
                // only the valid days of that year's months.
                for (int periodo = fraccion360.FechaIni.Year; periodo <= fraccion360.Fecha.Year; periodo++)
                {
                    var diasEven = fraccionPeriodoValor.Where(x => x.Fecha.Year == periodo)?.Sum(x => x.DiasValidos) ?? 0;
                    decimal eValor = fraccion360.Valor;
                    valorConIPC = 0;

                    // A year with no valid days keeps the unindexed fraction value in Valor, with
                    // ValorConIPC at 0. Its Dias stays 0, so its ValorFinal later comes to 0.
                    if (diasEven > 0)
                    {
                        // The window value is prorated to the year's days and divided by 12; for
                        // example, Valor 3600 with 180 days gives 3600 × 180 / 360 / 12 = 150.
                        eValor = fraccion360.Valor * diasEven / 360 / 12;
                        valorConIPC = eValor;
                        // Compounds once per year, from the row's year up to the year before
                        // _fechaFinLiquidacion's year. A missing table row gives factor 0 and
                        // leaves the value unchanged; if eFactor / _divisorIPC equals 0.04, then
                        // 150 becomes 156.
                        for (int ipc = periodo; ipc < _fechaFinLiquidacion.Year; ipc++)
                        {
                            decimal eFactor = _liquidacionPrestacionProcesoBD.SeleccionarTablaAjusteDet(1, ipc, 12)?.FACTOR ?? 0;
                            valorConIPC = valorConIPC + (valorConIPC * eFactor / _divisorIPC) ;
                        }
                    }

                    DateTime eFechaIni = new DateTime(periodo, 1, 1);
                    DateTime eFechaFin = new DateTime(periodo, 12, 31);

                    // Clips the calendar year to the window, so the first and last years report
                    // only the part the window covers.
                    DateTime fechaIniPeriodo = fraccion360.FechaIni > eFechaIni ? fraccion360.FechaIni : eFechaIni;
                    DateTime fechaFinPeriodo = fraccion360.Fecha < eFechaFin ? fraccion360.Fecha : eFechaFin;
                    valorBonificacionesPrestacionales.Add(new ValorPeriodoFactor_M()
                    {
                        Periodo = periodo,
                        FechaIni = fechaIniPeriodo,
                        Fecha = fechaFinPeriodo,
                        Dias = diasEven,
                        Valor = eValor,
                        ValorConIPC = valorConIPC
                    });  
                }

            }
            EscribirLog($"LISTA DEL CONCEPTO PROCESADO POR PERIODO ({eCodConcepto})", valorBonificacionesPrestacionales, true);

            // Rows from different windows that end in the same calendar year are merged. Only
            // ValorConIPC and Dias are summed, and Valor is not carried over.
            valorBonificacionesPrestacionales = valorBonificacionesPrestacionales.GroupBy(x => new { Periodo = x.Fecha.Year })
                .Select(x => new ValorPeriodoFactor_M()
                {
                    FechaIni = x.Min(y => y.FechaIni),
                    Fecha = x.Max(y => y.Fecha),
                    Periodo = x.Key.Periodo,
                    ValorConIPC = x.Sum(y => y.ValorConIPC),
                    Dias = x.Sum(y => y.Dias)
                }).ToList();

            foreach (var item in valorBonificacionesPrestacionales)
            {
                // For example, ValorConIPC 150, Dias 180 and porcentaje 50 give 150 / 30 × 180 ×
                // 0.5 = 450.
                item.ValorFinal = (item.ValorConIPC / 30 * item.Dias) * (porcentaje / 100);
            }
            eBonipeg = valorBonificacionesPrestacionales.Sum(x => x.ValorFinal);

            EscribirLog($"LISTA DEL CONCEPTO AGRUPADO POR PERIODO ({eCodConcepto})", valorBonificacionesPrestacionales.OrderBy(x => x.Periodo).ToList(), true, eBonipeg);

            // Stored so that the check at the top returns this total on later calls with the same
            // arguments.
            _funciones.Add(eValorFuncion, eBonipeg);
            return eBonipeg;
        }

        /// <summary>
        /// Totals the private-fund salary history for the current benefit code and caches it under
        /// a fixed key. Pension wins when both flags are set, null salaries count as 0, and when
        /// neither flag is set it throws without caching anything.
        /// </summary>
        private decimal SalarioOtrosFondos()
        {
            string eValorFuncion = "SalarioOtrosFondos()";

            if (_funciones.ContainsKey(eValorFuncion))
            {
                return ((decimal)_funciones[eValorFuncion]);
            }

            decimal eSalario = 0;

            if (_esPension)
            {
                // The process object is disposed as soon as the fund history has been read.
                using (PrestacionPensionPrc procesoPrc = new PrestacionPensionPrc(Motor))
                {
                    List<HistoriaFondoPrivado_M> lFondo = procesoPrc.CargarHistoriaFondosPrivados(_codPrestacion);
                    eSalario = lFondo != null ? lFondo.Sum(x => x.Salario ?? 0) : 0;
                }
            }
            else if (_esOT)
            {
                using (PrestacionOTPrc procesoPrc = new PrestacionOTPrc(Motor))
                {
                    List<HistoriaOTFondoPrivado_M> lFondo = procesoPrc.CargarHistoriaFondosPrivados(_codPrestacion);
                    eSalario = lFondo != null ? lFondo.Sum(x => x.Salario ?? 0) : 0;
                }
            }
            else
            {
                throw new ApplicationException("Operación no permitida, Prestacion no definida");
            }

            _funciones.Add(eValorFuncion, eSalario);

            return eSalario;
        }

        /// <summary>
        /// With PREOT_HAB_BIS read as "S", a Feb 28 date in a leap year yields Feb 29 of that year.
        /// Feb 28 in other years, all other dates and any other setting yield null, so callers must
        /// keep their own date.
        /// </summary>
        private DateTime? FechaCorregidaBisiesto(DateTime fechaFin)
        {
            string eBisiestoSN = Motor.LeerConfiguracion2("PREOT_HAB_BIS", "S");
            if (eBisiestoSN == "S")
            {
                if (fechaFin.Month == 2 && fechaFin.Day == 28)
                {
                    bool bis = DateTime.IsLeapYear(fechaFin.Year);
                    if (bis)
                    {
                        return new DateTime(fechaFin.Year, 2, 29);
                    }
                }
            }
            return null;
        }
    }
}
