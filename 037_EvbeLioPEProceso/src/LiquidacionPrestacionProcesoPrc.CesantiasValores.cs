/*
 * Private formula functions and their lifecycle: the constructor builds the data-access helpers
 * and two hashtables, the functions turn an employee's history, periodic entries and prestación
 * data into decimals or property values, and Dispose releases the helpers. Most functions share
 * one memoization pattern: they build a text key from the function name and its arguments, return
 * the value cached in _funciones if present, and otherwise query a helper and store the result.
 * Cesantías functions also read _puedeUsarFuncionesCes, _codEmpleado and the cesantías dates, so
 * those fields must be set before the functions run. When the gating flag is false they return 0
 * without caching, so a later call with the flag set still queries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using MesadaAtrasada_M = FendaNo.Modelo.PE.TO.MesadaAtrasada_M_TO;
using VinculacionDetOtros = FendaNo.Modelo.PE.TO.VinculacionDetOtros_TO;
using VinculacionDet_MPP = EvbeLio.PP.Modelo.VinculacionDet_MPP;
using PagoCesantia_M = EvbeLio.PE.Modelo.PagoCesantia_M;
using VariableEsquema_MCL = EvbeLio.CL.Modelo.VariableEsquema_MCL;

namespace EvbeLio.PE.Proceso
{
    public partial class LiquidacionPrestacionProcesoPrc : BasePrc
    {

        public bool CalculoExitoso { get; set; }
        public string m_sErrMsg { get; set; }
        public string ErrorCalculo { get; set; }

        #region Constructor

        /// <summary>
        /// All three helpers share the same motor passed to the base class; Dispose later releases
        /// each of them.
        /// </summary>
        public LiquidacionPrestacionProcesoPrc(Motor motor) : base(motor)
        {
            _liquidacionPrestacionProcesoBD = new LiquidacionPrestacionProcesoBD(motor);
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor);
            _bdLiquidacionFactorDetalle = new LiquidacionFactorDetalleBD(motor);
            // Both tables start with room for 100 entries; _funciones is the per-instance cache
            // filled by the functions below, so cached values persist for the life of this object.
            _simbolos = new Hashtable(100);
            _funciones = new Hashtable(100);

            _metodoRedondeo = 3;
            _decRedondeo = 1;
        }

        #endregion

        #region Funciones

        /// <summary>
        /// Sums prorated history values of one concept, walking back month by month from the month
        /// of fechaFinLiq to the same month a year earlier (up to 13 months). Rows are clipped to
        /// the liquidation range and each adds value × days / 360. After the third month it
        /// compares the collected values: if none were collected it returns 0; if their average
        /// equals the first one it returns that first value instead of the running sum. Otherwise
        /// it keeps summing all months.
        /// </summary>
        private decimal ValorPromedioDia(string codConcepto, DateTime fechaIniLiq, DateTime fechaFinLiq, DateTime? fechaIniIncluirExcluir = null, DateTime? fechaFinIncluirExcluir = null, decimal incluirExcluir = 1)
        {

            // With incluirExcluir = 1 the optional bounds replace the liquidation range; with 2
            // they are instead passed to the queries below as an extra window; any other value
            // ignores them.
            if (incluirExcluir == 1 && fechaIniIncluirExcluir != null) fechaIniLiq = (fechaIniIncluirExcluir ?? fechaIniLiq);
            if (incluirExcluir == 1 && fechaFinIncluirExcluir != null) fechaFinLiq = (fechaFinIncluirExcluir ?? fechaFinLiq);

            DataTable valorFechaLista;
            bool histAnt = true;
            bool hayLiqH = true;
            DateTime fechaIni, fechaFin, fechaIniFila, fechaFinFila;
            decimal valorFinal = 0;
            decimal valorFila, dias, valorRedondeado;
            List<decimal> promDiariosLista = new List<decimal>();
            int cont = 0;
            int cont2 = 0;

            DateTime? fechaIniIncExc = incluirExcluir == 2 && fechaIniIncluirExcluir != null ? (DateTime?)fechaIniIncluirExcluir.Value : null;
            DateTime? fechaFinIncExc = incluirExcluir == 2 && fechaFinIncluirExcluir != null ? (DateTime?)fechaFinIncluirExcluir.Value : null;
            // True only when fechaFinLiq is the last day of its month, e.g. 2023-06-30 gives true
            // and 2023-06-15 gives false; only the false case enables the fallback below.
            bool finMes = fechaFinLiq == new DateTime(fechaFinLiq.Year, fechaFinLiq.Month, DateTime.DaysInMonth(fechaFinLiq.Year, fechaFinLiq.Month));
            // Example: fechaFinLiq 2023-06-15 starts at 2023-06-01 and stops after 2022-06-01,
            // giving 13 passes.
            DateTime anoAntes = new DateTime(fechaFinLiq.Year, fechaFinLiq.Month, 1).AddMonths(-12);
            DateTime fechaIniClausula = new DateTime(fechaFinLiq.Year, fechaFinLiq.Month, 1);
            while (fechaIniClausula >= anoAntes)
            {
                cont2++;
                // Guard that throws if the loop ever passes 120 times.
                if (cont2 > 120) throw new ApplicationException("Posible ciclo infinito. Función: ValorPromedioDia(1)");
                cont++;

                fechaIni = fechaIniClausula;
                fechaFin = new DateTime(fechaIniClausula.Year, fechaIniClausula.Month, DateTime.DaysInMonth(fechaIniClausula.Year, fechaIniClausula.Month));

                // histAnt: Si aun hay liquidación H y la liquidación hasta el mes anterior al inicio
                if (histAnt && !finMes)
                {
                    // Only on the first month and only when the range ends mid-month: if the month
                    // has no H liquidation, the previous month's rows are read instead.
                    hayLiqH = _bdLiquidacionFactorDetalle.TieneLiquidacion(_codEmpleado, "H", fechaIni, fechaFin, fechaIniIncExc, fechaFinIncExc);
                    if (!hayLiqH)
                    {
                        DateTime fechaAntes = new DateTime(fechaIni.AddMonths(-1).Year, fechaIni.AddMonths(-1).Month, 1);
                        DateTime fechaAntesFin = new DateTime(fechaAntes.Year, fechaAntes.Month, DateTime.DaysInMonth(fechaAntes.Year, fechaAntes.Month));
                        valorFechaLista = _bdLiquidacionFactorDetalle.PromedioValorFechaLista(_codEmpleado, codConcepto, "H", fechaAntes, fechaAntesFin, fechaIniIncExc, fechaFinIncExc);
                    }
                    else
                    {
                        valorFechaLista = _bdLiquidacionFactorDetalle.PromedioValorFechaLista(_codEmpleado, codConcepto, "H", fechaIni, fechaFin, fechaIniIncExc, fechaFinIncExc);
                    }
                }
                else
                {
                    valorFechaLista = _bdLiquidacionFactorDetalle.PromedioValorFechaLista(_codEmpleado, codConcepto, "H", fechaIni, fechaFin, fechaIniIncExc, fechaFinIncExc);
                }

                if (valorFechaLista != null && valorFechaLista.Rows.Count > 0)
                {
                    int cont3 = 0;
                    for (int r = 0; r < valorFechaLista.Rows.Count; r++)
                    {
                        cont3++;
                        if (cont3 > 120) throw new ApplicationException("Posible ciclo infinito. Función: ValorPromedioDia(2)");

                        fechaIniFila = (DateTime)valorFechaLista.Rows[r]["FECHAINI"];
                        fechaFinFila = (DateTime)valorFechaLista.Rows[r]["FECHA"];
                        valorFila = (decimal)valorFechaLista.Rows[r]["VALOR"];

                        // Si la fila no está entre las fechas de liquidación
                        if (fechaFinFila > fechaFinLiq) continue;

                        // Si el histórico ya no es el mes anterior a la liquidación, ajusta las fechas
                        if (histAnt && !hayLiqH)
                        {
                            // For fallback rows the clipping range is the liquidation range
                            // shifted one month back, matching the earlier month that was read.
                            fechaIniFila = fechaIniFila >= fechaIniLiq.AddMonths(-1) ? fechaIniFila : fechaIniLiq.AddMonths(-1);
                            fechaFinFila = fechaFinFila <= fechaFinLiq.AddMonths(-1) ? fechaFinFila : fechaFinLiq.AddMonths(-1);
                        }
                        else
                        {
                            fechaIniFila = fechaIniFila >= fechaIniLiq ? fechaIniFila : fechaIniLiq;
                            fechaFinFila = fechaFinFila <= fechaFinLiq ? fechaFinFila : fechaFinLiq;
                        }

                        // Si la fila termina antes del inicio de la liquidación
                        if (fechaFinFila < fechaIniFila) continue;

                        // Example: a row of 900000 over 30 days adds 900000 × 30 / 360 = 75000 to
                        // the running sum.
                        dias = (decimal)Fecha.DiferenciaDias(fechaIniFila, fechaFinFila);
                        valorRedondeado = (valorFila * dias) / 360;
                        valorFinal += valorRedondeado;

                        // During the first three months the prorated amount is scaled back by 360
                        // / days, recovering the row value (900000 in the example), which is kept
                        // for the comparison; a zero-day row adds 0.
                        if (cont <= 3)
                        {
                            if (dias > 0) valorRedondeado = (valorRedondeado * 360) / dias;
                            else valorRedondeado = 0;

                            promDiariosLista.Add(valorRedondeado);
                        }
                    }
                }
                else
                {
                    // A month with no rows adds 0 to the comparison list during the first three
                    // months, so empty months pull the average down.
                    if (cont <= 3)
                    {
                        promDiariosLista.Add(0);
                    }
                }

                // From the second month on, the fallback to the previous month is never used
                // again.
                histAnt = false;
                fechaIniClausula = fechaIniClausula.AddMonths(-1);
                if (cont == 3)
                {
                    // Si se deben comparar los últimos 3 primeros meses
                    if (promDiariosLista.Any() == false)
                    {
                        valorFinal = 0;
                        break;
                    }
                    else if (promDiariosLista.Average() == promDiariosLista.FirstOrDefault())
                    {
                        // Early exit returns one row value rather than the accumulated prorated
                        // sum.
                        valorFinal = promDiariosLista.FirstOrDefault();
                        break;
                    }
                }
            }

            return valorFinal;
        }
        /// <summary>
        /// Returns the concept's value at its latest H date inside the cesantías period, or 0 when
        /// there is no such date; both outcomes are cached.
        /// </summary>
        private decimal CesantiasUltimoValor(string codConcepto)
        {
            string clave = "CesantiasUltimoValor(" + codConcepto + ")";
            decimal valor;
            if (_funciones.ContainsKey(clave))
            {
                valor = (decimal)_funciones[clave];
            }
            else
            {
                if (!_puedeUsarFuncionesCes) return 0;

                // Requires _fechaIniLiqCes and _fechaFinLiqCes to have values, otherwise .Value
                // throws.
                DateTime? fecha = _bdLiquidacionFactorDetalle.UltimaFecha(_codEmpleado, codConcepto, _fechaIniLiqCes.Value, _fechaFinLiqCes.Value, "H");
                if (fecha != null) valor = _bdLiquidacionFactorDetalle.ValorFecha(_codEmpleado, codConcepto, "H", fecha.Value);
                else valor = 0;
                _funciones.Add(clave, valor);
            }
            return valor;
        }
        /// <summary>
        /// Returns the fund balance of the referenced prestación, with a null balance read as 0 and
        /// cached under a fixed key.
        /// </summary>
        private decimal CesantiasFNA()
        {
            string clave = "CesantiasFNA()";
            decimal valor;
            if (_funciones.ContainsKey(clave))
            {
                valor = (decimal)_funciones[clave];
            }
            else
            {
                if (!_puedeUsarFuncionesCes) return 0;

                // _codPrestacionRef must have a value here or .Value throws.
                valor = _prestacionEconomicaPrc.SaldoFNA(_codPrestacionRef.Value, null, false).GetValueOrDefault();
                _funciones.Add(clave, valor);
            }
            return valor;
        }
        /// <summary>
        /// Returns a collection's value over the twelve months that end at the month-end of the
        /// cesantías FECHAFIN, falling back to _fechaFinLiqCes when FECHAFIN is null.
        /// </summary>
        private decimal CesantiasValorColeccion(string codColeccion)
        {
            string clave = string.Format("CesantiasValorColeccion(" + codColeccion + ")");
            decimal valor;
            if (_funciones.ContainsKey(clave))
            {
                valor = (decimal)_funciones[clave];
            }
            else
            {
                if (!_puedeUsarFuncionesCes) return 0;

                DateTime fechaFinTmp = _fechaFinLiqCes.Value;
                // Example: FECHAFIN 2023-06-10 gives fechaFin 2023-06-30 and then fechaIni
                // 2023-07-01 minus 12 months = 2022-07-01.
                DateTime fechaFin = new DateTime(_prestacionEconomicaCes.FECHAFIN.GetValueOrDefault(fechaFinTmp).Year, _prestacionEconomicaCes.FECHAFIN.GetValueOrDefault(fechaFinTmp).Month, DateTime.DaysInMonth(_prestacionEconomicaCes.FECHAFIN.GetValueOrDefault(fechaFinTmp).Year, _prestacionEconomicaCes.FECHAFIN.GetValueOrDefault(fechaFinTmp).Month));
                DateTime fechaIni = fechaFin.AddDays(1).AddMonths(-12);
                valor = _bdLiquidacionFactorDetalle.ObtenerValorColeccion(_codEmpleado, codColeccion, fechaIni, fechaFin);
                _funciones.Add(clave, valor);
            }
            return valor;
        }

        private decimal CesantiasValor(string codConcepto, DateTime fechaIni, DateTime fechaFin)
        {
            // Dates enter the key in the current culture's short date format, so each distinct
            // range is cached separately.
            string clave = string.Format("CesantiasValor(" + codConcepto + ", " + fechaIni.ToShortDateString() + ", " + fechaFin.ToShortDateString() + ")");
            decimal valor;
            if (_funciones.ContainsKey(clave))
            {
                valor = (decimal)_funciones[clave];
            }
            else
            {
                if (!_puedeUsarFuncionesCes) return 0;

                valor = _bdLiquidacionFactorDetalle.ObtenerValor(_codEmpleado, codConcepto, fechaIni, fechaFin);
                _funciones.Add(clave, valor);
            }
            return valor;
        }
        /// <summary>
        /// Returns the total of the employee's cesantía payments, or 0 when no payment data is
        /// loaded.
        /// </summary>
        private decimal CesantiasAnualizadas()
        {
            string clave = "CesantiasAnualizadas()";
            decimal valor;
            if (_funciones.ContainsKey(clave))
            {
                valor = (decimal)_funciones[clave];
            }
            else
            {
                if (!_puedeUsarFuncionesCes) return 0;

                PagoCesantia_M pagoCesantias = _prestacionEconomicaPrc.CargarPagosCesantias2(_codEmpleado);
                valor = pagoCesantias?.TotalCesantias ?? 0;
                _funciones.Add(clave, valor);
            }
            return valor;
        }
        private object ObtenerPropiedadVinculacionDet(string propiedad)
        {
            // Without a loaded detail, a blank instance is read, so known properties yield their
            // default values.
            if (_vinculacionDet == null) return ObtenerPropiedadVinculacionDet(new VinculacionDet_MPP(), propiedad);
            else return ObtenerPropiedadVinculacionDet(_vinculacionDet, propiedad);
        }
        /// <summary>
        /// Looks up the property by name through reflection; a null value is replaced by
        /// ValorDefectoPropiedad, and a name not found on this type is looked up in the
        /// other-details record instead.
        /// </summary>
        private object ObtenerPropiedadVinculacionDet(VinculacionDet_MPP vinculacionDet, string propiedad)
        {
            Type t = vinculacionDet.GetType();
            PropertyInfo pi = t.GetProperty(propiedad);
            if (pi != null)
            {
                object valor = pi.GetValue(vinculacionDet);
                if (valor == null) return ValorDefectoPropiedad(pi);
                return valor;
            }
            else return ObtenerPropiedadVinculacionDetOtros(propiedad);
        }
        private object ObtenerPropiedadVinculacionDetOtros(string propiedad)
        {
            // Uses the first other-details row for the current detail's vinculación and line, if
            // any.
            VinculacionDetOtros vinculacionDetOtros = _bdLiquidacionFactorDetalle.CargarVinculacionDetOtros(_vinculacionDet.NUMVINCULACION, _vinculacionDet.VINCULACIONDET)?.FirstOrDefault();
            Type t = vinculacionDetOtros?.GetType() ?? new VinculacionDetOtros().GetType();
            PropertyInfo pi = t.GetProperty(propiedad);
            if (pi != null)
            {
                object valor = pi.GetValue(vinculacionDetOtros);
                if (valor == null) return ValorDefectoPropiedad(pi);
                return valor;
            }
            else throw new ApplicationException("No existe una columna de nombre " + propiedad + ".");
        }

        //--------------------------- FUNCIONES OT TOTALES Y PARCIALES
        private decimal ValorRef(string codFactor)
        {
            // Returns a manual or reference factor value for OT liquidations: 0 when not OT, or
            // when there is no reference prestación and it is not a pension OT. Cesantías OT reads
            // the reference's factor details, other cases read the reference's current
            // liquidation, and with no reference the current prestación's manual factor is used. A
            // missing factor yields 0, which is cached.
            string clave = "ValorRef(" + codFactor + ")";
            decimal valor;
            if (_funciones.ContainsKey(clave))
            {
                valor = (decimal)_funciones[clave];
            }
            else
            {
                if (!_esOT) return 0;
                if (_codPrestacionRef is null && this._esOTPen is false) return 0;

                if (_esOTCes)
                {
                    List<LiquidacionFactorDetalle_MPE> factoresManuales = _bdLiquidacionFactorDetalle.SeleccionarLiquidacionFactorDetalle(_codPrestacionRef.Value);
                    valor = factoresManuales?.FirstOrDefault(x => x.CODFACTOR == codFactor)?.VALOR ?? 0;
                }
                else
                {
                    if (_codPrestacionRef != null)
                    {
                        List<PrestacionLiquidacionDet_MPE> factoresManuales = _liquidacionPrestacionProcesoBD.SeleccionarLiquidacionActualLista(_codPrestacionRef.Value);
                        valor = factoresManuales?.FirstOrDefault(x => x.CODFACTOR == codFactor)?.VALOR ?? 0;
                    }
                    else
                    {
                        // The OT data helper is created only for this lookup and disposed when the
                        // using block ends.
                        using (PrestacionOTBD prestacionOTBD = new PrestacionOTBD(Motor))
                        {
                            valor = prestacionOTBD.SeleccionarFactorManualRef(_codPrestacion, codFactor)?.VALOR ?? 0;
                        }
                    }
                }

                _funciones.Add(clave, valor);
            }
            return valor;
        }
        //--------------------------- FUNCIONES Novedades GALBEDEX de origen "PRES"
        private decimal CesantiasNovedadGalbedex(string codFactor)
        {
            // Sums VALOR (nulls as 0) over the loaded periodic entries with this factor; a missing
            // list or no match gives 0, which is cached.
            string clave = "CesantiasNovedadGalbedex(" + codFactor + ")";
            decimal valor = 0;
            if (_funciones.ContainsKey(clave))
            {
                valor = (decimal)_funciones[clave];
            }
            else
            {
                if (!_puedeUsarFuncionesCes) return 0;
                if (_novPeriodicaLista != null && _novPeriodicaLista.Any(x => x.CODFACTOR == codFactor))
                {
                    IEnumerable<NovPeriodica_MFM> novPeriodicaFactor = _novPeriodicaLista.Where(x => x.CODFACTOR == codFactor);
                    valor = novPeriodicaFactor.Sum(x => x.VALOR.GetValueOrDefault());
                }
                _funciones.Add(clave, valor);
            }
            return valor;
        }

        /// <summary>
        /// Returns the periodic-entry value of a concept over the whole cesantías period.
        /// </summary>
        private decimal CesantiasNovPeriodica(string codConcepto)
        {
            string clave = string.Format("CesantiasNovPeriodica(" + codConcepto + ")");
            decimal valor;
            if (_funciones.ContainsKey(clave))
            {
                valor = (decimal)_funciones[clave];
            }
            else
            {
                if (!_puedeUsarFuncionesCes) return 0;

                valor = _bdLiquidacionFactorDetalle.ObtenerValorNovPeriodica(_codEmpleado, codConcepto, _fechaIniLiqCes.Value, _fechaFinLiqCes.Value);
                _funciones.Add(clave, valor);
            }
            return valor;
        }

        /// <summary>
        /// Returns the latest periodic-entry value of a concept up to the end of the cesantías
        /// period.
        /// </summary>
        private decimal CesantiasNovPeriodicaUltima(string codConcepto)
        {
            string clave = string.Format("CesantiasNovPeriodicaUltima(" + codConcepto + ")");
            decimal valor;
            if (_funciones.ContainsKey(clave))
            {
                valor = (decimal)_funciones[clave];
            }
            else
            {
                if (!_puedeUsarFuncionesCes) return 0;

                valor = _bdLiquidacionFactorDetalle.ObtenerValorNovPeriodicaUltima(_codEmpleado, codConcepto, _fechaFinLiqCes.Value);
                _funciones.Add(clave, valor);
            }
            return valor;
        }

        private object ObtenerPropiedadPrestacionCesantias(string propiedad)
        {
            // With no cesantías prestación loaded, properties are read from a blank instance
            // instead.
            if (_prestacionEconomicaCes != null) return ObtenerPropiedad(_prestacionEconomicaCes, propiedad);
            else return ObtenerPropiedad(new PrestacionEconomica_MPE(), propiedad);
        }
        //--------------------------- FUNCIONES MESADAS ATRASADAS
        private decimal MesadasAtrasadas(DateTime fechaIni, DateTime fechaFin, decimal valorInicial, string codVariableIncremento, int mesadas, int porcentajeDescuento)
        {
            string clave = string.Format($"MesadasAtrasadas({fechaIni:yyyyMMdd}, {fechaFin:yyyyMMdd}, {valorInicial:#0}, {codVariableIncremento}, {mesadas}, {porcentajeDescuento})");
            decimal valor;
            if (_funciones.ContainsKey(clave))
            {
                valor = (decimal)_funciones[clave];
            }
            else
            {
                if (!_esOTPen) return 0;

                // Invalid arguments stop the calculation with an error: mesadas must be 12, 13 or
                // 14, the variable SALMI or IPC, and the discount between 1 and 100.
                if (fechaIni > fechaFin) throw new ApplicationException("La fecha inicial debe ser meno o igual a la fecha final");
                if (mesadas != 12 && mesadas != 13 && mesadas != 14) throw new ApplicationException("El valor de las mesadas no es válido. Valores acepados: 12, 13 y 14");
                if (codVariableIncremento != "SALMI" && codVariableIncremento != "IPC") throw new ApplicationException("La variable de incremento no es válida. Valores acepados: SALMI e IPC");
                if (porcentajeDescuento < 1 || porcentajeDescuento > 100) throw new ApplicationException("El porcentaje de descuento no es válido. Debe ser un valor entre 1 y 100");

                decimal valorInicialTmp = valorInicial;
                List<MesadaAtrasada_M> mesadasAtrasadasLista = new List<MesadaAtrasada_M>();
                for (int ano = fechaIni.Year; ano <= fechaFin.Year; ano++)
                {
                    MesadaAtrasada_M mes = new MesadaAtrasada_M();
                    // The first year keeps valorInicial; each later year looks up the variable at
                    // December 31 of that year for the detail's scheme. SALMI adds the variable's
                    // value directly, IPC adds that percentage of the running value, e.g. 1000000
                    // with IPC 10 becomes 1100000.
                    if (ano > fechaIni.Year)
                    {
                        VariableEsquema_MCL variable = _liquidacionPrestacionProcesoBD.SeleccionarVariableEsquema(codVariableIncremento, _vinculacionDet.CODESQUEMA, new DateTime(ano, 12, 31));
                        mes.ValorVariable = variable?.VALOR ?? 0;
                        if (codVariableIncremento == "SALMI") mes.Incremento = mes.ValorVariable;
                        else mes.Incremento = (valorInicialTmp * mes.ValorVariable) / 100;
                    }
                    // The increment carries into later years because valorInicialTmp accumulates.
                    valorInicialTmp = valorInicialTmp + mes.Incremento;

                    mes.ValorPeriodo = valorInicialTmp;
                    // Each slice is clipped to its year, so only the first and last years can be
                    // partial.
                    mes.FechaIniPeriodo = fechaIni > new DateTime(ano, 1, 1) ? fechaIni : new DateTime(ano, 1, 1);
                    mes.FechaFinPeriodo = fechaFin < new DateTime(ano, 12, 31) ? fechaFin : new DateTime(ano, 12, 31);
                    mes.Dias = Fecha.DiferenciaDias(mes.FechaIniPeriodo, mes.FechaFinPeriodo);
                    // Thirteen or fourteen mesadas add 30 days per year; fourteen add another 30
                    // only while fechaIni is on or before June 30 of that year.
                    if (mesadas >= 13) mes.DiasAdicionales += 30;
                    if (mesadas == 14 && fechaIni <= new DateTime(ano, 6, 30)) mes.DiasAdicionales += 30;
                    mes.DiasTotal = mes.Dias + mes.DiasAdicionales;
                    // Amount per slice is value × total days / 30, e.g. 1100000 over 360 + 30 days
                    // gives 14300000.
                    mes.ValorProporcionado = (mes.ValorPeriodo * mes.DiasTotal) / 30;

                    mesadasAtrasadasLista.Add(mes);
                }
                decimal valorProporcionado = mesadasAtrasadasLista.Sum(x => x.ValorProporcionado);
                // Example: a summed amount of 10000000 with a 12 percent discount returns 10000000
                // − 1200000 = 8800000.
                decimal valorPorcTotal = valorProporcionado * porcentajeDescuento / 100;
                valor = valorProporcionado - valorPorcTotal;
                _funciones.Add(clave, valor);
            }
            return valor;
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Helpers are disposed only on an explicit dispose, but their references are cleared in
        /// both cases before the base class cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _liquidacionPrestacionProcesoBD.Dispose();
                _prestacionEconomicaPrc.Dispose();
                _bdLiquidacionFactorDetalle.Dispose();
            }
            _liquidacionPrestacionProcesoBD = null;
            _prestacionEconomicaPrc = null;
            _bdLiquidacionFactorDetalle = null;

            base.Dispose(disposing);
        }

        #endregion
    }
}
