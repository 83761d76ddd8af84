/*
 * Computes the pension-specific values a benefit settlement needs: average and latest basic
 * salary, time contributed, age, last monthly payment, adjustment factors and dated concept
 * values. Every function except Edad caches its result in the shared _funciones dictionary under a
 * key built from its name and arguments, so later calls in the same run return the first value
 * without querying again. Several functions ask the PrestacionPrc pension-scheme API
 * (ConsultaFondoBasico) first and fall back to the employee's last employment-detail record read
 * through _liquidacionPrestacionProcesoBD. Missing data and calls for a benefit that is neither
 * _esPension nor _esOTPen raise ApplicationException, and nothing is cached when a call throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.CL.Proceso;
using System.Security.Cryptography;
using System.Resources;
using System.Net.Mail;
using EvbeLio.CL.Modelo;
using ClosedXML.Excel;
using EVROLIN.HG.Comun;
using Newtonsoft.Json;
using EvbeLio.FM.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.CL.BD;
using EvbeLio.HG.Modelo;
using AccionEsquemaPensionados_E = EvbeLio.PE.Modelo.EnumAccionEsquemaPensionados;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Proceso de Liquidacion de Prestaciones
    /// </summary>
    public partial class LiquidacionPrestacionProcesoPrc : EVROLIN.HG.Proceso.BasePrc
    {
        #region Funciones exclusivas de Pensionados

        /// <summary>
        /// Returns the employee's average basic salary. If the average BASICO of records
        /// overlapping the last 3 months equals the latest record's BASICO, that value is returned
        /// directly. Otherwise it is a day-weighted average over the last 12 months, with each
        /// record clipped to that window. Example: 240 days at 1,000,000 and 120 days at 1,300,000
        /// give 8,000,000 + 5,200,000 = 13,200,000, and 30 * 13,200,000 / 360 = 1,100,000.
        /// </summary>
        decimal BasicoPromedio()
        {
            string solcitud = "BasicoPromedio()";
            decimal basicoPromedio;

            if (_funciones.ContainsKey(solcitud))
            {
                basicoPromedio = (decimal)_funciones[solcitud];
            }
            else
            {
                // The pension check runs only on a cache miss, so a cached value is returned
                // without it.
                if (!_esPension && !_esOTPen)
                    throw new ApplicationException("Función Basico Promedio. Solo aplica para pensiones");

                basicoPromedio = 0;
                DateTime fechaIni12Meses = ObtenerFechaMesesAtras(_fechaFinLiquidacion, 12);

                List<HistoriaLabConsolidada_MPP> historicoLaboral = this._liquidacionPrestacionProcesoBD.SeleccionarHistoriaLaboral(_codEmpleado, fechaIni12Meses, false);
                if (historicoLaboral == null || !historicoLaboral.Any())
                    throw new ApplicationException("No fue posible cargar la información laboral de los ultimos 12 meses");

                DateTime fechaIni90Dias = ObtenerFechaMesesAtras(_fechaFinLiquidacion, 3);

                // Keeps records that overlap the window: they start on or before the liquidation
                // end and end on or after the window start.
                IEnumerable<HistoriaLabConsolidada_MPP> pagosSalariales = historicoLaboral.Where(x => x.FECHAINI <= _fechaFinLiquidacion && x.FECHAFIN >= fechaIni90Dias);
                if (pagosSalariales == null || !pagosSalariales.Any())
                    throw new ApplicationException("No se encontró información de los ultimos 3 meses");

                // The list is known to be non-empty here, so LastOrDefault yields the record with
                // the latest FECHAINI, never null.
                decimal salarioIni = historicoLaboral.OrderBy(x => x.FECHAINI).LastOrDefault().BASICO;
                decimal salarioPromedio = pagosSalariales.Average(x => x.BASICO);

                if (salarioPromedio == salarioIni)//No ha hecho traslados de cargos
                {
                    basicoPromedio = salarioIni;
                }
                else
                {
                    // This is the same 12-month start used to load the history, so the filter
                    // below mainly trims records that start after the liquidation end.
                    DateTime fechaIni360Dias = ObtenerFechaMesesAtras(_fechaFinLiquidacion, 12);

                    IEnumerable<HistoriaLabConsolidada_MPP> promedio = historicoLaboral.Where(x => x.FECHAINI <= _fechaFinLiquidacion && x.FECHAFIN >= fechaIni360Dias);
                    if (promedio == null || !promedio.Any())
                        throw new ApplicationException("No se encontró información de los ultimos 12 meses");

                    // Clips each record to the window so that days before the window start or
                    // after the liquidation end do not add weight.
                    var itemPromedio = from o in promedio select new { FECHAINI = o.FECHAINI < fechaIni360Dias ? fechaIni360Dias : o.FECHAINI, FECHAFIN = o.FECHAFIN > _fechaFinLiquidacion ? _fechaFinLiquidacion : o.FECHAFIN, o.BASICO };

                    salarioPromedio = 0;
                    int numDias = 0;
                    int totalDias = 0;

                    // Each record adds its daily rate (BASICO / 30) times its day count; totalDias
                    // collects the weights.
                    foreach (var item in itemPromedio)
                    {
                        numDias = Fecha.DiferenciaDias(item.FECHAINI, (DateTime)item.FECHAFIN);
                        salarioPromedio += (numDias * item.BASICO / 30);
                        totalDias += numDias;
                    }

                    // When no days are counted, the result is 0 rather than a division by zero.
                    if (totalDias != 0)
                        basicoPromedio = (30 * salarioPromedio) / totalDias;
                    else
                        basicoPromedio = 0;
                }

                _funciones.Add(solcitud, basicoPromedio);
            }

            return basicoPromedio;
        }

        /// <summary>
        /// Returns contributed time, in a unit chosen by tipo: 1 gives days, 2 gives whole weeks
        /// (days / 7, truncated), 3 gives whole 360-day years. Example: 1,000 days gives 142 for
        /// tipo 2 and 2 for tipo 3. With fecharetiro the days are counted up to _fechaRetiro by a
        /// different routine, and the result is cached under its own key.
        /// </summary>
        decimal TiempoServicio(int tipo, bool fecharetiro = false)
        {
            string solcitud = fecharetiro ? string.Format("TiempoServicio({0},FechaRetiro)", tipo) : string.Format("TiempoServicio({0})", tipo);

            if (_funciones.ContainsKey(solcitud))
                return (decimal)_funciones[solcitud];

            if (!_esPension && !_esOTPen)
                throw new ApplicationException("Función Tiempo Servicio. Solo aplica para pensiones");

            decimal diasCotizados = 0;

            if (fecharetiro)
                diasCotizados = CalcularDiasCotizadosFecha(_codEmpleado, _fechaRetiro);
            else
                diasCotizados = CalcularDiasCotizados(_codEmpleado, _fechaFinLiquidacion);

            decimal resultado;

            switch (tipo)
            {
                case 1:
                    resultado = diasCotizados;
                    break;
                case 2:
                    resultado = decimal.Truncate(diasCotizados / 7);
                    break;
                case 3:
                    resultado = decimal.Truncate(diasCotizados / 360);
                    break;
                default:
                    // An unknown tipo throws before anything is cached.
                    throw new ApplicationException(string.Format("Función Tiempo Servicio. Tipo desconocido: {0}", tipo));
            }

            _funciones.Add(solcitud, resultado);

            return resultado;
        }

        /// <summary>
        /// Uses the same tipo conversions as TiempoServicio, but the days come from the indemnity
        /// count, which takes no cut-off date.
        /// </summary>
        decimal TiempoServicioIndemnizacion(int tipo)
        {
            string solcitud = string.Format("TiempoServicioIndemnizacion({0})", tipo);

            if (_funciones.ContainsKey(solcitud))
                return (decimal)_funciones[solcitud];

            if (!_esPension && !_esOTPen)
                throw new ApplicationException("Función Tiempo Servicio Indemnización. Solo aplica para pensiones");

            decimal diasCotizados = CalcularDiasCotizadosIndemizacion(_codEmpleado);
            decimal resultado;

            switch (tipo)
            {
                case 1:
                    resultado = diasCotizados;
                    break;
                case 2:
                    resultado = decimal.Truncate(diasCotizados / 7);
                    break;
                case 3:
                    resultado = decimal.Truncate(diasCotizados / 360);
                    break;
                default:
                    throw new ApplicationException(string.Format("Función Tiempo Servicio Indemnización. Tipo desconocido: {0}", tipo));
            }

            _funciones.Add(solcitud, resultado);

            return resultado;
        }

        /// <summary>
        /// Returns the pensioner's basic salary as of fechaCorte. A value from the scheme API is
        /// used as-is, whatever the cut-off. Otherwise the last employment record's BASICO is
        /// raised once for each year after its end year, up to and including the cut-off year.
        /// </summary>
        decimal BasicoPensionado(DateTime fechaCorte)
        {
            // The key holds the cut-off's short date text, so each cut-off is cached separately.
            string solcitud = "BasicoPensionado(" + fechaCorte.ToShortDateString() + ")";

            if (_funciones.ContainsKey(solcitud))
                return (decimal)_funciones[solcitud];

            using (PrestacionPrc prestacionPrc = new PrestacionPrc(this.Motor))
            {
                var resultado = prestacionPrc.AccionEsquemaPensionadosApi((int)AccionEsquemaPensionados_E.ConsultaFondoBasico, new AccionEsquemaPensionados_M()
                {
                    CodTipoDocumento = this._prestacionInfo.CODTIPODOCUMENTO,
                    NumeroDocumento = this._prestacionInfo.NUMDOCUMENTO
                });
                if (resultado.Basico.HasValue)
                {
                    this._funciones.Add(solcitud, resultado.Basico.Value);
                    return resultado.Basico.Value;
                }
            }

            VinculacionDet_MPP ultimaVinculacion = _liquidacionPrestacionProcesoBD.SeleccionarUltimaVinculacionDet(_codEmpleado);

            if (ultimaVinculacion == null)
                throw new ApplicationException(string.Format("No fue posible obtener el ultimo registro de vinculación detalle del empleado {0}", _codEmpleado));

            // No end date, or an end year that is the cut-off year or later, means no yearly
            // adjustment is applied.
            if (!ultimaVinculacion.FECHAFIN.HasValue || ultimaVinculacion.FECHAFIN.Value.Year + 1 > fechaCorte.Year)
            {
                _funciones.Add(solcitud, ultimaVinculacion.BASICO);
                return ultimaVinculacion.BASICO;
            }
            else
            {
                decimal basico = ultimaVinculacion.BASICO;

                // Compounds yearly. Example: with factor / _divisorIPC equal to 0.05, a record
                // that ended two years before the cut-off year goes from 1,000,000 to 1,050,000
                // and then to 1,102,500. A year with no table row has factor 0 and leaves the
                // value unchanged.
                for (int pAno = ultimaVinculacion.FECHAFIN.Value.Year + 1; pAno <= fechaCorte.Year; pAno++)
                {
                    decimal ipc = _liquidacionPrestacionProcesoBD.SeleccionarTablaAjusteDet(1, pAno, 12)?.FACTOR ?? 0;
                    basico = basico + ((basico * ipc) / _divisorIPC);
                }

                _funciones.Add(solcitud, basico);
                return basico;
            }
        }

        /// <summary>
        /// Same API-then-record lookup as BasicoPensionado, but the record's BASICO is returned
        /// without any yearly adjustment.
        /// </summary>
        decimal UltimoBasicoPensionado()
        {
            string solcitud = "UltimoBasicoPensionado()";

            if (_funciones.ContainsKey(solcitud))
                return (decimal)_funciones[solcitud];

            using (PrestacionPrc prestacionPrc = new PrestacionPrc(this.Motor))
            {
                var resultado = prestacionPrc.AccionEsquemaPensionadosApi((int)AccionEsquemaPensionados_E.ConsultaFondoBasico, new AccionEsquemaPensionados_M()
                {
                    CodTipoDocumento = this._prestacionInfo.CODTIPODOCUMENTO,
                    NumeroDocumento = this._prestacionInfo.NUMDOCUMENTO
                });
                if (resultado.Basico.HasValue)
                {
                    this._funciones.Add(solcitud, resultado.Basico.Value);
                    return resultado.Basico.Value;
                }
            }

            VinculacionDet_MPP ultimaVinculacion = _liquidacionPrestacionProcesoBD.SeleccionarUltimaVinculacionDet(_codEmpleado);

            if (ultimaVinculacion == null)
                throw new ApplicationException(string.Format("No fue posible obtener el ultimo registro de vinculación detalle del empleado {0}", _codEmpleado));

            _funciones.Add(solcitud, ultimaVinculacion.BASICO);

            return ultimaVinculacion.BASICO;
        }

        /// <summary>
        /// Returns the value a scheme variable has at the given date, for the scheme of the
        /// employee's last employment record. It returns 0 when no value is registered, and that 0
        /// is cached too.
        /// </summary>
        decimal VariableFecha(string codVariable, DateTime fecha)
        {
            string solcitud = "VariableFecha(" + codVariable + "," + fecha.ToShortDateString() + ")";

            if (_funciones.ContainsKey(solcitud))
                return (decimal)_funciones[solcitud];

            VinculacionDet_MPP ultimaVinculacion = _liquidacionPrestacionProcesoBD.SeleccionarUltimaVinculacionDet(_codEmpleado);

            if (ultimaVinculacion == null)
                throw new ApplicationException(string.Format("No fue posible obtener el ultimo registro de vinculación detalle del empleado {0}", _codEmpleado));

            VariableEsquema_MCL valorRegistro = _liquidacionPrestacionProcesoBD.SeleccionarVariableEsquema(codVariable, ultimaVinculacion.CODESQUEMA, fecha);

            decimal valor = valorRegistro != null ? valorRegistro.VALOR : 0;

            _funciones.Add(solcitud, valor);

            return valor;
        }

        /// <summary>
        /// Returns age in whole years at fecha, one less when the birthday has not yet come that
        /// year. Example: born on the 15th of month 6, a fecha of the 14th of month 6 counts one
        /// year fewer than the 15th does. The result is not cached.
        /// </summary>
        decimal Edad(DateTime fecha)
        {
            if (!_prestacionInfo.FECHANACIMIENTO.HasValue)
                throw new ApplicationException("No tiene cargada la fecha de nacimiento en la información general de la prestación");

            int edad = fecha.Year - _prestacionInfo.FECHANACIMIENTO.Value.Year;

            if (fecha.Month < _prestacionInfo.FECHANACIMIENTO.Value.Month || (fecha.Month == _prestacionInfo.FECHANACIMIENTO.Value.Month && fecha.Day < _prestacionInfo.FECHANACIMIENTO.Value.Day))
                edad--;

            return Convert.ToDecimal(edad);
        }

        /// <summary>
        /// Takes the monthly amount only from the scheme API, with no fallback to employment
        /// records. A missing Basico becomes 0, and that 0 is cached.
        /// </summary>
        decimal UltimaMesada()
        {
            string solcitud = "UltimaMesada()";

            if (_funciones.ContainsKey(solcitud))
                return (decimal)_funciones[solcitud];

            using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
            {
                AccionEsquemaPensionadosResult mesada = prestacionPrc.AccionEsquemaPensionadosApi(
                    (int)AccionEsquemaPensionados_E.ConsultaFondoBasico, new AccionEsquemaPensionados_M()
                    {
                        CodTipoDocumento = _prestacionInfo.CODTIPODOCUMENTO,
                        NumeroDocumento = _prestacionInfo.NUMDOCUMENTO
                    });

                decimal mesadaRes = mesada.Basico.GetValueOrDefault();

                _funciones.Add(solcitud, mesadaRes);

                return mesadaRes;
            }
        }

        /// <summary>
        /// Reads one adjustment-table factor by table, period and month. A missing row gives 0,
        /// which is cached like any other factor.
        /// </summary>
        decimal TablaAjuste(decimal codTablaAjuste, decimal periodo, decimal mes)
        {
            string solcitud = string.Format("TablaAjuste({0},{1},{2})", codTablaAjuste, periodo, mes);

            if (_funciones.ContainsKey(solcitud))
                return (decimal)_funciones[solcitud];

            var ajuste = _liquidacionPrestacionProcesoBD.SeleccionarTablaAjusteDet(codTablaAjuste, periodo, mes);

            decimal factor = ajuste?.FACTOR ?? 0;

            _funciones.Add(solcitud, factor);

            return factor;
        }
        #endregion
        /// <summary>
        /// Returns a concept's value at a date, boxed as object. Pension and OT pension cases read
        /// it by employee, and any other benefit reads it by _codPrestacion. It is not restricted
        /// to pensions.
        /// </summary>
        object ValorFecha(string codConcepto, DateTime fecha)
        {
            string solcitud = "ValorFecha(" + codConcepto + "," + fecha.ToShortDateString() + ")";

            // The cached entry is unboxed to decimal and boxed again as the object return value.
            if (_funciones.ContainsKey(solcitud))
                return (decimal)_funciones[solcitud];

            decimal valor;

            if (_esPension || _esOTPen)
                valor = _liquidacionPrestacionProcesoBD.ObtenerValorPension(_codEmpleado, codConcepto, fecha);
            else
                valor = _liquidacionPrestacionProcesoBD.ObtenerValorAuxilio(_codPrestacion, codConcepto, fecha);

            _funciones.Add(solcitud, valor);

            return valor;
        }
    }
}
