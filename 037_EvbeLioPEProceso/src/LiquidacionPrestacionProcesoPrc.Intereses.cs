/*
 * Computes interest on a benefit's credit value for either a fallo case or a pensioner fallo case,
 * producing one liquidation row per day, per calendar-month segment or per constant-rate run.
 * PrestacionCalcularIntereses validates the inputs, resolves the case code and credit value from
 * formula symbols, and checks the in-memory cache. CalcularInteresesDetalle then walks each
 * configured interest period, resolves its dates and resumes after the latest cached row, and
 * CalcularInteresesPorTipo picks the routine. Those routines share ObtenerTasa for rates,
 * ConstruirInteresLiq for rounding, and a row counter passed by ref so numbering continues across
 * periods.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace EvbeLio.PE.Proceso {
    public partial class LiquidacionPrestacionProcesoPrc : BasePrc
    {
        enum EnumState { NONE, OPERAND, OPERATOR, UNARYOP, FUNCTION }

        /// <summary>
        /// Returns the rows computed in this call for the concept, case and rounded value, or an
        /// empty list when the case code or the value evaluates to 0. A calculation only runs when
        /// the relevant cache has no row for that triple; otherwise listaInteresesLiq stays the
        /// empty list created here and the filtered result is empty.
        /// </summary>
        private List<InteresesLiquidacion_MCL> PrestacionCalcularIntereses(string codConceptoCaso, string codConceptoValor) {
            var valor = 0M;
            // Validar existencia
            if (!this.EsFormulaCalculada(codConceptoCaso)) throw new ApplicationException("Simbolo no existe: " + codConceptoCaso);
            if (!this.EsFormulaCalculada(codConceptoValor)) throw new ApplicationException("Simbolo no existe: " + codConceptoValor);
            if (_esFallo && !_fallo.PrestacionFallo.FECHAPAGOFOMAG.HasValue)
                throw new ApplicationException("La prestacion no presenta fecha de pago la cual es obligatoria para el cálculo de intereses");
            if (_esOTFalloPen && !_prestacionPensionadoFallo.prestacionOTPensionado.FECHAPAGOLIMINTERES.HasValue)
                throw new ApplicationException("La prestacion no presenta fecha de pago la cual es obligatoria para el cálculo de intereses");
            var codPrestacionCaso = this.ObtenerFormulaValor(codConceptoCaso);
            var codPrestacionValor = this.ObtenerFormulaValor(codConceptoValor);

            // Zero for either the case code or the credit value means there is nothing to charge,
            // so an empty list, not null, is returned.
            if (codPrestacionCaso == 0 || codPrestacionValor == 0)
                return new List<InteresesLiquidacion_MCL>();

            // Aplicar redondeo
            valor = Util.Redondeo(codPrestacionValor, (int)this._metodoRedondeo, this._decRedondeo);

            List<InteresesLiquidacion_MCL> listaInteresesLiq = new List<InteresesLiquidacion_MCL>();
            if (_esFallo)
            {
                // The cache is matched on the rounded value, so the same concept and case with a
                // differently rounded amount counts as a new calculation.
                if (_fallo.CalculoIntereses.PrestacionInteresLiqLista == null || !_fallo.CalculoIntereses.PrestacionInteresLiqLista.Any(x => x.CONCEPTOVALOR == codConceptoValor && x.CODCASO == codPrestacionCaso && x.VALOR == valor))
                {
                    // The lists are created here because ObtenerMaxFechaInteresLiq filters
                    // PrestacionInteresLiqLista without a null check during the calculation.
                    if (_fallo.CalculoIntereses.PrestacionInteresLista == null) _fallo.CalculoIntereses.PrestacionInteresLista = new List<Intereses_MCL>();
                    if (_fallo.CalculoIntereses.PrestacionInteresLiqLista == null) _fallo.CalculoIntereses.PrestacionInteresLiqLista = new List<InteresesLiquidacion_MCL>();
                    var prestacionInteres = _fallo.CalculoIntereses.PrestacionInteresLista;
                    var codPrestacion = _fallo.PrestacionFallo.CODPRESTACION;
                    // The employee code and the interest limit date are mandatory; ?? throw stops
                    // with a readable message instead of passing null on.
                    var codEmpleado = _fallo.PrestacionFallo.CODEMPLEADO ?? throw new ApplicationException("La prestación no presenta codEmpleado la cual es obligatoria para el cálculo de intereses");
                    var fechaPagoLimIntereses = _fallo.PrestacionFallo.FECHAPAGOLIMINTERES ?? throw new ApplicationException("La prestación no presenta fecha de pago la cual es obligatoria para el cálculo de intereses");
                    listaInteresesLiq = CalcularInteresesDetalle(codConceptoValor, codPrestacionCaso, codPrestacionValor, prestacionInteres, codPrestacion, codEmpleado, fechaPagoLimIntereses);
                }
            }
            // This is not an else: when _esFallo is also true, this branch's result replaces the
            // one computed above.
            if (_esOTFalloPen) 
            {
                if (_prestacionPensionadoFallo.CalculoIntereses.PrestacionInteresLiqLista == null || !_prestacionPensionadoFallo.CalculoIntereses.PrestacionInteresLiqLista.Any(x => x.CONCEPTOVALOR == codConceptoValor && x.CODCASO == codPrestacionCaso && x.VALOR == valor)) 
                {
                    if (_prestacionPensionadoFallo.CalculoIntereses.PrestacionInteresLiqLista == null) _prestacionPensionadoFallo.CalculoIntereses.PrestacionInteresLiqLista = new List<InteresesLiquidacion_MCL>();
                    var prestacionInteres = _prestacionPensionadoFallo.CalculoIntereses.PrestacionInteresLista;
                    var codPrestacion = _prestacionPensionadoFallo.prestacionOTPensionado.CODPRESTACION;
                    var codEmpleado = _prestacionOT.CODEMPLEADO;
                    var fechaPagoLimIntereses = _prestacionPensionadoFallo.prestacionOTPensionado.FECHAPAGOLIMINTERES ?? throw new ApplicationException("La prestación no presenta fecha de pago la cual es obligatoria para el cálculo de intereses");
                    listaInteresesLiq = CalcularInteresesDetalle(codConceptoValor, codPrestacionCaso, codPrestacionValor, prestacionInteres, codPrestacion, codEmpleado, fechaPagoLimIntereses);
                }
            }
            return listaInteresesLiq is null ? null : (listaInteresesLiq.Where(x => x.CONCEPTOVALOR == codConceptoValor && x.CODCASO == codPrestacionCaso && x.VALOR == valor)).ToList();
        }

        /// <summary>
        /// All rows share one consecutivo1 read from the database, while consecutivo2 starts at 1
        /// and keeps increasing across every period. The optional writer gets one trace line per
        /// period and one per row. Any failure is rethrown as ApplicationException, with the
        /// original kept as the inner exception.
        /// </summary>
        private List<InteresesLiquidacion_MCL> CalcularInteresesDetalle(string codConceptoValor, decimal codCasoPrestacion, decimal valorCredito, List<Intereses_MCL> listaIntereses, decimal codPrestacion, decimal codEmpleado, DateTime fechaPagoLimIntereses, System.IO.StreamWriter writer = null)
        {
            try
            {
                // One FalloBD serves the whole loop and is passed to the per-type routines for
                // their inserts. The using block disposes it even when an exception is thrown.
                using (FalloBD prestacionBd = new FalloBD(this.Motor))
                {
                    List<InteresesLiquidacion_MCL> listaInteresesLiq = new List<InteresesLiquidacion_MCL>();
                    var consecutivo1 = prestacionBd.ObtenerConsecutivo1PrestacionInteresLiq(codPrestacion, 1, codEmpleado);
                    var consecutivo2 = 1M;
                    foreach (var interes in listaIntereses)
                    {
                        var (fechaIniInteres, fechaFinInteres) = ObtenerFechasInteres(interes);
                        var valor = Util.Redondeo(valorCredito, (int)this._metodoRedondeo, this._decRedondeo);
                        // When nothing is cached, this returns the sentinel date from
                        // ObtenerMaxFechaInteresLiq, and the configured start is kept.
                        var fechaMaxInteres = this.ObtenerMaxFechaInteresLiq(codConceptoValor, codCasoPrestacion, valor);
                        // Resume rule: the configured start is kept if it falls after the latest
                        // stored date, otherwise the period restarts the day after it. Example: if
                        // rows are stored up to the 31st and the period starts on the 1st of that
                        // month, the new start is the 1st of the next month. A start that passes
                        // fechaFin leaves the period with no rows.
                        fechaIniInteres = fechaIniInteres > fechaMaxInteres ? fechaIniInteres : fechaMaxInteres.AddDays(1);
                        fechaFinInteres = fechaFinInteres <= fechaPagoLimIntereses ? fechaFinInteres : fechaPagoLimIntereses;
                        // Trace record 001 describes the period with the unrounded credit and the
                        // adjusted dates.
                        writer?.WriteLine(string.Format("001;{0};{1};{2};{3:yyyy-MM-dd};{4:yyyy-MM-dd}",
                            interes.CODINTERESES,
                            interes,
                            valorCredito,
                            fechaIniInteres,
                            fechaFinInteres));
                        // consecutivo2 is passed by ref so numbering continues where the previous
                        // period stopped.
                        var listaLiqAux = this.CalcularInteresesPorTipo(interes, fechaIniInteres, fechaFinInteres, valorCredito, valor, codPrestacion, codEmpleado, codConceptoValor, codCasoPrestacion, consecutivo1, ref consecutivo2, writer, prestacionBd);
                        listaInteresesLiq.AddRange(listaLiqAux);
                    }
                    return listaInteresesLiq;
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error calculando intereses: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Any CODPRESTACIONTIPOCALCULO outside the three handled types throws instead of returning
        /// an empty result.
        /// </summary>
        private IEnumerable<InteresesLiquidacion_MCL> CalcularInteresesPorTipo(Intereses_MCL interes, DateTime fechaIni, DateTime fechaFin, decimal valorOriginal, decimal valorAprox, decimal codPrestacion, decimal codEmpleado, string codConceptoValor, decimal codCasoPrestacion, decimal consecutivo1, ref decimal consecutivo2, System.IO.StreamWriter writer, FalloBD falloBD)
        {
            IEnumerable<InteresesLiquidacion_MCL> list;
            switch ((EnumPrestacionTipoCalculo)interes.CODPRESTACIONTIPOCALCULO)
            {
                case EnumPrestacionTipoCalculo.Por_Dia:
                    list = this.CalcularInteresPorDia(interes, fechaIni, fechaFin, valorOriginal, valorAprox, codPrestacion, codEmpleado, codConceptoValor, codCasoPrestacion, consecutivo1, ref consecutivo2, writer, falloBD);
                    break;
                case EnumPrestacionTipoCalculo.Por_Mes:
                    list = this.CalcularInteresPorMes(interes, fechaIni, fechaFin, valorOriginal, valorAprox, codPrestacion, codEmpleado, codConceptoValor, codCasoPrestacion, consecutivo1, ref consecutivo2, writer, falloBD);
                    break;
                case EnumPrestacionTipoCalculo.Por_Tasa:
                    list = this.CalcularInteresPorTasa(interes, fechaIni, fechaFin, valorOriginal, valorAprox, codPrestacion, codEmpleado, codConceptoValor, codCasoPrestacion, consecutivo1, ref consecutivo2, writer, falloBD);
                    break;
                default:
                    throw new ApplicationException("Tipo de cálculo desconocido");
            }
            return list;
        }


        /// <summary>
        /// Charges simple interest day by day on valorOriginal, never on earlier interest. It
        /// returns one row per day from fechaIni to fechaFin inclusive.
        /// </summary>
        private IEnumerable<InteresesLiquidacion_MCL> CalcularInteresPorDia(Intereses_MCL interes, DateTime fechaIni, DateTime fechaFin, decimal valorOriginal, decimal valorAprox, decimal codPrestacion, decimal codEmpleado, string codConceptoValor, decimal codCasoPrestacion, decimal consecutivo1, ref decimal consecutivo2, System.IO.StreamWriter writer, FalloBD falloBD)
        {
            List<InteresesLiquidacion_MCL> listaInteresesLiq = new List<InteresesLiquidacion_MCL>();
            decimal interes_acumulado = 0; decimal acumIndividual = 0;
            var numInteres = 0;
            
            for (DateTime fechaActual = fechaIni; fechaActual <= fechaFin; fechaActual = fechaActual.AddDays(1))
            {
                var tasa = ObtenerTasa((EnumTipoTasa)interes.CODTIPOTASA, fechaActual);
                // This is the 365th root of the effective annual rate. Example: 0.12 gives
                // 1.12^(1/365) − 1 ≈ 0.0003105, so 1,000,000 earns about 310.5 a day. The power is
                // taken in double precision.
                var tasaDiaria = Convert.ToDecimal(Math.Pow(Convert.ToDouble(1 + tasa), 1d / 365)) - 1;
                var interesDia = valorOriginal * tasaDiaria;
                interes_acumulado = acumIndividual + interesDia;
                acumIndividual = interes_acumulado;

                var intLiq = this.ConstruirInteresLiq(codPrestacion, codEmpleado, codCasoPrestacion, codConceptoValor, consecutivo1, consecutivo2++, interes, valorAprox, fechaActual, tasa, tasaDiaria, interesDia, interes_acumulado);
                listaInteresesLiq.Add(intLiq);
                numInteres++;
                writer?.WriteLine( $"003;{interes.CODINTERESES};{numInteres};{intLiq.VALOR};{intLiq.FECHA:yyyy-MM-dd};" +
                                    $"{intLiq.CODTIPOTASA};{intLiq.TASA};{intLiq.TASADIARIA};" +
                                    $"{intLiq.INTERESDIA};{intLiq.INTERESACUMULADO}");
                // Only the first and last rows are inserted. When fechaIni equals fechaFin, both
                // conditions hold on the same pass and a single insert is made.
                if (numInteres == 1 || fechaActual == fechaFin)
                {
                    falloBD.InsertarPrestacionInteresLiq(intLiq);
                }
            }
            return listaInteresesLiq;
        }

        /// <summary>
        /// Splits the range into calendar-month segments and charges simple interest on
        /// valorOriginal for each one. Each segment uses the rate in force on its last day, and its
        /// row is dated on that day. Every segment is returned, but only the first and last are
        /// inserted.
        /// </summary>
        private IEnumerable<InteresesLiquidacion_MCL> CalcularInteresPorMes(Intereses_MCL interes, DateTime fechaIni, DateTime fechaFin, decimal valorOriginal, decimal valorAprox, decimal codPrestacion, decimal codEmpleado, string codConceptoValor, decimal codCasoPrestacion, decimal consecutivo1, ref decimal consecutivo2, System.IO.StreamWriter writer, FalloBD falloBD)
        {
            List<InteresesLiquidacion_MCL> listaInteresesLiq = new List<InteresesLiquidacion_MCL>();
            decimal interes_acumulado = 0; decimal acumIndividual = 0;
            var numInteres = 0;

            var fechaActual = fechaIni;
            var fechaFinRango = ObtenerFinMes(fechaActual, fechaFin);

            while (fechaActual <= fechaFin)
            {
                // The day count is inclusive: a start on the 15th of a 30-day month gives 30 − 15
                // + 1 = 16 days.
                var dias = (fechaFinRango - fechaActual).Days + 1;
                var tasa = ObtenerTasa((EnumTipoTasa)interes.CODTIPOTASA, fechaFinRango);
                // The segment rate is (1 + annual rate)^(days/365) − 1. For 16 days at 0.12 that
                // is about 0.00498, and it is stored in TASADIARIA even though it covers the whole
                // segment.
                var tasaMensual = Convert.ToDecimal(Math.Pow((double)(1 + tasa), dias / 365d)) - 1;
                var interesMes = valorOriginal * tasaMensual;
                interes_acumulado = acumIndividual + interesMes;
                acumIndividual = interes_acumulado;

                var intLiq = this.ConstruirInteresLiq(codPrestacion, codEmpleado, codCasoPrestacion, codConceptoValor, consecutivo1, consecutivo2++, interes, valorAprox, fechaFinRango, tasa, tasaMensual, interesMes, interes_acumulado);
                listaInteresesLiq.Add(intLiq);
                numInteres++;
                writer?.WriteLine($"003;{interes.CODINTERESES};{numInteres};" +
                                    $"{intLiq.VALOR};{fechaActual:yyyy-MM-dd};{intLiq.FECHA:yyyy-MM-dd};" +
                                    $"{intLiq.CODTIPOTASA};{intLiq.TASA};{intLiq.TASADIARIA};" +
                                    $"{intLiq.INTERESDIA};{intLiq.INTERESACUMULADO}");
                if (numInteres == 1 || fechaFinRango == fechaFin)
                {
                    falloBD.InsertarPrestacionInteresLiq(intLiq);
                }
                // The next segment starts the day after this one ends, and the loop stops once
                // that passes fechaFin.
                fechaActual = fechaFinRango.AddDays(1);
                fechaFinRango = ObtenerFinMes(fechaActual, fechaFin);
            }
            return listaInteresesLiq;
        }

        /// <summary>
        /// Returns the last day of fechaInicio's month, clamped so it is never later than
        /// fechaLimite.
        /// </summary>
        private DateTime ObtenerFinMes(DateTime fechaInicio, DateTime fechaLimite) {
            var finMes = new DateTime(fechaInicio.Year, fechaInicio.Month, DateTime.DaysInMonth(fechaInicio.Year, fechaInicio.Month));
            return finMes <= fechaLimite ? finMes : fechaLimite;
        }

        /// <summary>
        /// Groups consecutive days with the same rate into runs and compounds within each run:
        /// valorOriginal × ((1 + tasa)^(dias/365) − 1), where dias counts the days since the rate
        /// last changed. The accumulated figure is the total at the end of earlier runs plus the
        /// current run so far. One row is returned per day, and only the first and last are
        /// inserted.
        /// </summary>
        private IEnumerable<InteresesLiquidacion_MCL> CalcularInteresPorTasa(Intereses_MCL interes, DateTime fechaIni, DateTime fechaFin, decimal valorOriginal, decimal valorAprox, decimal codPrestacion, decimal codEmpleado, string codConceptoValor, decimal codCasoPrestacion, decimal consecutivo1, ref decimal consecutivo2, System.IO.StreamWriter writer, FalloBD falloBD)
        {
            List<InteresesLiquidacion_MCL> listaInteresesLiq = new List<InteresesLiquidacion_MCL>();
            decimal interes_acumulado = 0; decimal valorAcumDia = 0;
            // Starting at -1 makes the first day open a new run, unless the looked-up rate is
            // itself -1.
            decimal tasaAnterior = -1;
            var numInteres = 0;
            var dias = 1M;
            for (DateTime fechaActual = fechaIni; fechaActual <= fechaFin; fechaActual = fechaActual.AddDays(1))
            {
                var tasa = ObtenerTasa((EnumTipoTasa)interes.CODTIPOTASA, fechaActual);
                if (tasa != tasaAnterior)
                {
                    dias = 1;
                    // At a rate change, the interest accumulated so far is frozen as the base for
                    // the new run.
                    valorAcumDia = interes_acumulado;
                }
                else 
                {
                    dias++;
                }
                tasaAnterior = tasa;
                // Example: 3 days at 0.12 give 1.12^(3/365) − 1 ≈ 0.000932, about 931.9 on
                // 1,000,000. That is slightly above three simple daily amounts of 310.5.
                // INTERESDIA here therefore holds the run's interest to date.
                var tasaTotal = Convert.ToDecimal(Math.Pow(Convert.ToDouble(1 + tasa), (double)dias / 365)) - 1;
                var interesTasa = valorOriginal * tasaTotal;
                interes_acumulado = valorAcumDia + interesTasa;

                var intLiq = this.ConstruirInteresLiq(codPrestacion, codEmpleado, codCasoPrestacion, codConceptoValor, consecutivo1, consecutivo2++, interes, valorAprox, fechaActual, tasa, tasaTotal, interesTasa, interes_acumulado);
                listaInteresesLiq.Add(intLiq);
                writer?.WriteLine($"003;{interes.CODINTERESES};{dias};" +
                                    $"{intLiq.VALOR};{intLiq.FECHA:yyyy-MM-dd};" +
                                    $"{intLiq.CODTIPOTASA};{intLiq.TASA};{intLiq.TASADIARIA};" +
                                    $"{intLiq.INTERESDIA};{intLiq.INTERESACUMULADO}");
                numInteres++;
                if (numInteres == 1 || fechaActual == fechaFin)
                {
                    falloBD.InsertarPrestacionInteresLiq(intLiq);
                }
            }
            return listaInteresesLiq;
        }

        /// <summary>
        /// Always reads the rate lists on _fallo, even for a pensioner case. An entry applies when
        /// FECHAINI is on or before the date and FECHAFIN is empty or on or after it, and the first
        /// match wins. No match gives 0, and LIBOR always gives 0. Both current-rate types read
        /// TASACORRIENTE.
        /// </summary>
        private decimal ObtenerTasa(EnumTipoTasa tipoTasa, DateTime fecha)
        {
            TasaBancaria_MPE tasaBanc = null;
            TasaDTF_MPE tasaDTF = null;
            switch (tipoTasa)
            {
                case EnumTipoTasa.TASAMORA:
                    {
                        tasaBanc = this._fallo.CalculoIntereses.TasaBancariaLista.FirstOrDefault(x => x.FECHAINI <= fecha && (!x.FECHAFIN.HasValue || x.FECHAFIN.Value >= fecha));
                        return (decimal)(tasaBanc?.TASA ?? 0);
                    }
                case EnumTipoTasa.DTF:
                    {
                        tasaDTF = this._fallo.CalculoIntereses.TasaDTFLista.FirstOrDefault(x => x.FECHAINI <= fecha && (!x.FECHAFIN.HasValue || x.FECHAFIN.Value >= fecha));
                        return (decimal)(tasaDTF?.TASA ?? 0);
                        
                    }
                case EnumTipoTasa.LIBOR:
                    {
                        return 0;
                    }
                case EnumTipoTasa.TASAVIGENTE:
                    {
                        tasaBanc = this._fallo.CalculoIntereses.TasaBancariaLista.FirstOrDefault(x => x.FECHAINI <= fecha && (!x.FECHAFIN.HasValue || x.FECHAFIN.Value >= fecha));
                        return (decimal)(tasaBanc?.TASACORRIENTE ?? 0);
                    }
                case EnumTipoTasa.TASAVIGENTEINTERES:
                    {
                        tasaBanc = this._fallo.CalculoIntereses.TasaBancariaLista.FirstOrDefault(x => x.FECHAINI <= fecha && (!x.FECHAFIN.HasValue || x.FECHAFIN.Value >= fecha));
                        return (decimal)(tasaBanc?.TASACORRIENTE ?? 0);
                    }
                default:
                    throw new ApplicationException("Tipo de tasa desconocido");
            }
        }

        /// <summary>
        /// The decimal count comes from setting LIQ_CANDECFALL, default 9, read on every call;
        /// int.Parse throws if the setting is not an integer. decimal.Round rounds halves to even.
        /// VALOR is stored as passed in.
        /// </summary>
        private InteresesLiquidacion_MCL ConstruirInteresLiq(decimal codPrestacion, decimal codEmpleado, decimal codPrestacionCaso, string codConceptoValor, decimal consecutivo1, decimal consecutivo2, Intereses_MCL interes, decimal valor, DateTime fecha, decimal tasa, decimal tasaDiaria, decimal interesDia, decimal interesAcumulado)
        {
            var candecimales = int.Parse(this.Motor.LeerConfiguracion2("LIQ_CANDECFALL", "9"));
            var prestacionIntLiq = new InteresesLiquidacion_MCL()
            {
                CODPRESTACION = codPrestacion,
                CODTIPOEVALUADO = 1,
                CODEVALUADO = codEmpleado,
                CONSECUTIVO1 = consecutivo1,
                CONSECUTIVO2 = consecutivo2,
                CODCASO = codPrestacionCaso,
                CONCEPTOVALOR = codConceptoValor,
                VALOR = valor,
                FECHA = fecha,
                CODTIPOTASA = interes.CODTIPOTASA,
                TASA = decimal.Round(tasa, candecimales),
                TASADIARIA = decimal.Round(tasaDiaria, candecimales),
                INTERESDIA = decimal.Round(interesDia, candecimales),
                INTERESACUMULADO = decimal.Round(interesAcumulado, candecimales)
            };
            return prestacionIntLiq;
        }

        /// <summary>
        /// Looks up the symbols named in SIMBOLOFECHAINI and SIMBOLOFECHAFIN in _simbolos, in upper
        /// case. A date equal to the sentinel checked here means the symbol has no value, and the
        /// calculation aborts. Positive offsets go through Fecha.SumaDias30, negative ones subtract
        /// calendar days, and zero leaves the date unchanged.
        /// </summary>
        private (DateTime fechaIniInteres, DateTime fechaFinInteres) ObtenerFechasInteres(Intereses_MCL prestacionInteres) {
            var fechaInicioInteres = (DateTime)this._simbolos[prestacionInteres.SIMBOLOFECHAINI.ToUpperInvariant()];
            if (fechaInicioInteres == new DateTime(1900, 1, 1)) 
                throw new ApplicationException("No se encontró el valor de " + prestacionInteres.SIMBOLOFECHAINI.ToUpperInvariant());
            if (prestacionInteres.DIASADIFECHAINI > 0) {
                fechaInicioInteres = Fecha.SumaDias30(fechaInicioInteres, (int)prestacionInteres.DIASADIFECHAINI);
            } 
            else if (prestacionInteres.DIASADIFECHAINI < 0) {
                fechaInicioInteres = fechaInicioInteres.AddDays((int)prestacionInteres.DIASADIFECHAINI);
            }
            var fechaFinInteres = (DateTime)this._simbolos[prestacionInteres.SIMBOLOFECHAFIN.ToUpperInvariant()];
            if (fechaFinInteres == new DateTime(1900, 1, 1))
                throw new ApplicationException("No se encontró el valor de " + prestacionInteres.SIMBOLOFECHAFIN.ToUpperInvariant());
            if (prestacionInteres.DIASADIFECHAFIN > 0) {
                fechaFinInteres = Fecha.SumaDias30(fechaFinInteres, (int)prestacionInteres.DIASADIFECHAFIN);
            } 
            else if (prestacionInteres.DIASADIFECHAFIN < 0) {
                fechaFinInteres = fechaFinInteres.AddDays((int)prestacionInteres.DIASADIFECHAFIN);
            }
            return (fechaInicioInteres, fechaFinInteres);
        }

        /// <summary>
        /// Returns the latest FECHA among cached rows for the triple, using the fallo cache when
        /// _esFallo is set and otherwise the pensioner cache. When nothing matches, it returns the
        /// sentinel date, so a later configured start is kept.
        /// </summary>
        private DateTime ObtenerMaxFechaInteresLiq(string codConceptoValor, decimal codCasoPrestacion, decimal valor)
        {
            List<InteresesLiquidacion_MCL> listaInteresesLiq = new List<InteresesLiquidacion_MCL>();
            if (this._esFallo)
            {
                listaInteresesLiq = this._fallo.CalculoIntereses.PrestacionInteresLiqLista.Where(x => x.CONCEPTOVALOR == codConceptoValor && x.CODCASO == codCasoPrestacion && x.VALOR == valor).ToList();
            }
            else if (this._esOTFalloPen) 
            {
                listaInteresesLiq = this._prestacionPensionadoFallo.CalculoIntereses.PrestacionInteresLiqLista.Where(x => x.CONCEPTOVALOR == codConceptoValor && x.CODCASO == codCasoPrestacion && x.VALOR == valor).ToList();
            }
            return listaInteresesLiq.Any() ? listaInteresesLiq.Max(x => x.FECHA) : new DateTime(1900,1,1);
        }
    }
}
