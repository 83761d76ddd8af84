/*
 * Builds the salary history used to settle a benefit, and provides the logging and cached
 * averaging helpers used during the settlement. SeleccionarHistoriaSalarialPension reads a base
 * history from _liquidacionPrestacionProcesoBD. For the "DIASL" and "SUBASICO" concepts it then
 * folds in rows paid to other funds, first prepayment rows and then CETIL rows. It does this
 * either by marking covered time (VALOR = 1) or by adding amounts to the matching row. The
 * EscribirLog family writes to the console or to _sw according to _log.Salida, and only for
 * factors listed in _log.CodFactorLista. ValorPromedioTipo, ValorPromedioDias and
 * ValorPromedioDiasBase store each result in _funciones under a key built from their arguments, so
 * a repeated call with the same arguments returns the stored value.
 */
#region Using de .NET Framework
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
#endregion

#region Using de proyectos EVROLIN
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Modelo.Cetil.Entity;
using ValorPeriodoFactor_M = FendaNo.Modelo.PE.TO.ValorPeriodoFactor_M_TO;
#endregion

namespace EvbeLio.PE.Proceso
{
    public partial class LiquidacionPrestacionProcesoPrc : BasePrc
    {
        /// <summary>
        /// Returns the base history list itself, changed in place. Matching rows are widened or
        /// increased, and new rows are appended for months with no matching row. The _esAuxilio,
        /// _esPension and _esOTPen flags choose which data-layer queries run.
        /// </summary>
        public List<HistoriaSalConsolidada_MPP> SeleccionarHistoriaSalarialPension(
            decimal codEmpleado,
            decimal codPrestacion,
            string codConcepto,
            DateTime? fechaDesde = null,
            DateTime? fechaHasta = null,
            bool tomarValoresOtrosFondos = true)
        {
            List<HistoriaSalConsolidada_MPP> historiaSalarialConsolidada = new List<HistoriaSalConsolidada_MPP>();

            // The auxilio query also receives codPrestacion; the pension query is keyed only by
            // employee, concept and date range.
            if (_esAuxilio)
                historiaSalarialConsolidada = _liquidacionPrestacionProcesoBD.SeleccionarHistoriaSalarialAuxilio(codPrestacion, codEmpleado, codConcepto, fechaDesde, fechaHasta);
            else
                historiaSalarialConsolidada = _liquidacionPrestacionProcesoBD.SeleccionarHistoriaSalarialPension(codEmpleado, codConcepto, fechaDesde, fechaHasta);

            //AGREGAR LA HISTORIA SALARIAL DE PENSIÓN
            if (tomarValoresOtrosFondos && (codConcepto == "DIASL" || codConcepto == "SUBASICO"))
            {


                //PREPAGO - INGRESOS PAGADOS EN OTROS FONDOS DE PENSIONES VTC (R10 Y R11)
                List<HistoriaSalConsolidada_MPP> historiaSalarialConsolidadaPrepago = new List<HistoriaSalConsolidada_MPP>();
                // If neither flag is set, the prepayment list stays empty and only CETIL rows are
                // merged. If both flags are set, the OT query runs second and its result replaces
                // the pension one.
                if (_esPension)
                    historiaSalarialConsolidadaPrepago = _liquidacionPrestacionProcesoBD.SeleccionarHistoriaSalarialPrivados(codPrestacion, fechaDesde, fechaHasta);
                if (_esOTPen) //cuando se resuelve Otros Pensionados
                    historiaSalarialConsolidadaPrepago = _liquidacionPrestacionProcesoBD.SeleccionarHistoriaSalarialPrivadosOT(codPrestacion, fechaDesde, fechaHasta);

                // "DIASL" counts time, so matched rows become one unit each. Any other concept
                // here ("SUBASICO") adds money amounts instead.
                if (codConcepto == "DIASL")
                {
                    foreach (var item in historiaSalarialConsolidadaPrepago)
                    {
                        var fechaIniTemp = item.FECHAINI;
                        // Splits each prepayment row into month pieces. For 2020-01-15 to
                        // 2020-03-10 the pieces are Jan 15–31, Feb 1–29 and Mar 1–10; the next
                        // start, Apr 1, ends the loop. The test is strict, so a row ending on Mar
                        // 1 yields no March piece, and a row whose end equals its start yields
                        // nothing.
                        while (item.FECHAFIN > fechaIniTemp)
                        {
                            //se hace un ciclo porque se pueden tener ingresos en diferentes meses pero por el mismo factor
                            //y un registro de preabgo puede pasar por mas de un mes. En este caso es necesario una
                            //fecha inicial y final de cada mes involucrado para tomar el registro de SPA que le corresponde
                            DateTime ultimoDiaMes = new DateTime(fechaIniTemp.Year, fechaIniTemp.Month, DateTime.DaysInMonth(fechaIniTemp.Year, fechaIniTemp.Month));
                            // Clamps the piece to the month's last day unless the row ends earlier
                            // in that month.
                            DateTime fechaFinTemp = (item.FECHAFIN <= ultimoDiaMes) ? item.FECHAFIN : ultimoDiaMes;
                            //VALIDAR QUE LA HISTORIA SALARIAL FINALICE DENTRO DEL MES DE LA HISTORIA PREPAGO
                            var listaHistoriaSalarial = historiaSalarialConsolidada.Where(x =>
                                x.FECHAFIN >= fechaIniTemp && x.FECHAFIN <= ultimoDiaMes);

                            // Where never returns null, so only Any matters. Matching uses the
                            // whole calendar month, not just the clamped piece, so a base row
                            // ending after the prepayment row within the same month still counts.
                            if (listaHistoriaSalarial != null && listaHistoriaSalarial.Any())
                            {
                                //SI EXISTE INTERVALO SE EXTIENTE A SPA PARA QUE PARTICIPE EN LA LIQUIDACIÓN
                                foreach (var itemHistoriaSalarial in listaHistoriaSalarial)
                                {
                                    // A mark of 1 tags rows touched by prepayment data; the CETIL
                                    // pass below uses 2.
                                    itemHistoriaSalarial.EXTENDIDO = 1;
                                    // The original dates are saved before the row is widened, so
                                    // the earlier range can still be read afterward.
                                    itemHistoriaSalarial.FECHAINIORIGINAL = itemHistoriaSalarial.FECHAINI;
                                    itemHistoriaSalarial.FECHAFINORIGINAL = itemHistoriaSalarial.FECHAFIN;
                                    // Widens the row to the union of its own range and the piece:
                                    // the earliest start and the latest end.
                                    itemHistoriaSalarial.FECHAINI = (itemHistoriaSalarial.FECHAINI <= fechaIniTemp) ? itemHistoriaSalarial.FECHAINI : fechaIniTemp;
                                    itemHistoriaSalarial.FECHAFIN = (itemHistoriaSalarial.FECHAFIN >= fechaFinTemp) ? itemHistoriaSalarial.FECHAFIN : fechaFinTemp;
                                    // Replaces the amount with a single unit, because in this
                                    // branch the row only counts time.
                                    itemHistoriaSalarial.VALOR = 1;
                                }
                            }
                            else
                            {
                                //SI NO SE ENCUENTRA EL INTERVALO EL DOCENTE NO PAGÓ ESE MES POR LO QUE
                                //SE AGREGA PARA QUE SE CUENTE EL TIEMPO PARA LIQUIDAR
                                historiaSalarialConsolidada.Add(new HistoriaSalConsolidada_MPP()
                                {
                                    EXTENDIDO = 1,
                                    FECHAINI = fechaIniTemp,
                                    FECHAFIN = fechaFinTemp,
                                    VALOR = 1,
                                });
                            }

                            // Stepping from the first of the month keeps a mid-month start from
                            // skipping days: Jan 15 moves to Feb 1, not Feb 15.
                            fechaIniTemp = new DateTime(fechaIniTemp.Year, fechaIniTemp.Month, 1).AddMonths(1); //principio del mes siguiente
                        }
                    }
                }
                else
                {
                    foreach (var item in historiaSalarialConsolidadaPrepago)
                    {
                        // Same month-by-month split as the "DIASL" branch, but each piece
                        // contributes a prorated amount.
                        var fechaIniTemp = item.FECHAINI;

                        while (item.FECHAFIN > fechaIniTemp)
                        {
                            //se hace un ciclo porque se pueden tener ingresos en diferentes meses pero por el mismo factor
                            //y un registro de preabgo puede pasar por mas de un mes. En este caso es necesario una
                            //fecha inicial y final de cada mes involucrado para tomar el registro de SPA que le corresponde
                            DateTime ultimoDiaMes = new DateTime(fechaIniTemp.Year, fechaIniTemp.Month, DateTime.DaysInMonth(fechaIniTemp.Year, fechaIniTemp.Month));
                            DateTime fechaFinTemp = (item.FECHAFIN <= ultimoDiaMes) ? item.FECHAFIN : ultimoDiaMes;
                            //la base de los días de SPA corresponde a los días del rango de fechas de la historia prepago mas días adicioneales
                            //que sean necesarios para llegar a 30 días
                            decimal valorSPAPorDias = item.VALOR * Fecha.DiferenciaDias(fechaIniTemp, fechaFinTemp) / 30;
                            //la sumatoria de los días de SPA pueden ser mayor a 30 días, sin embargo
                            //para la sumatoria lo único que importa es el rango de fecha por lo que el mes
                            //se mantiene que su duración será igual a su duración real (28, 29, 30 o 31 días)
                            var itemHistoria = historiaSalarialConsolidada.LastOrDefault(x =>
                                x.FECHAFIN >= fechaIniTemp && x.FECHAFIN <= fechaFinTemp);

                            if (itemHistoria != null)
                            {
                                itemHistoria.EXTENDIDO = 1;
                                // Keeps the amount held just before this addition.
                                itemHistoria.VALORORIGINAL = itemHistoria.VALOR;
                                itemHistoria.VALOR += valorSPAPorDias;
                                // BASICO receives the same increase as VALOR, so both stay in
                                // step.
                                itemHistoria.BASICO += valorSPAPorDias;
                            }
                            else
                            {
                                // No base row ends inside the piece, so the prorated amount
                                // becomes a row of its own.
                                historiaSalarialConsolidada.Add(new HistoriaSalConsolidada_MPP()
                                {
                                    EXTENDIDO = 1,
                                    FECHAINI = fechaIniTemp,
                                    FECHAFIN = fechaFinTemp,
                                    VALOR = valorSPAPorDias,
                                    BASICO = valorSPAPorDias
                                });
                            }
                            fechaIniTemp = new DateTime(fechaIniTemp.Year, fechaIniTemp.Month, 1).AddMonths(1); //principio del mes siguiente
                        }
                    }
                }

                //INGRESOS PAGADOS EN OTROS FONDOS DE PENSIONES CETIL (F07)
                List<CetilHistoriaSalarial_MPP> historiaSalarialCetil;

                // The helper is scoped by using, so it is disposed as soon as the CETIL history is
                // loaded.
                using (var prestacionPensionPrc = new PrestacionPensionPrc(Motor))
                {
                    // The factor code is read under the key "CETIL_CODFACLIQ", with "10" passed as
                    // the second argument.
                    var cetilCodFacLiq = Motor.LeerConfiguracion2("CETIL_CODFACLIQ", "10");
                    historiaSalarialCetil = prestacionPensionPrc.CargarHistoriaSalarialCetil(codEmpleado, cetilCodFacLiq, fechaDesde, fechaHasta);
                }

                // CETIL rows are not split by month: only the first month of each row is used. A
                // row from Jan 20 to Mar 5 contributes only Jan 20–31.
                if (codConcepto == "DIASL")
                {
                    // A null CETIL result is treated as an empty list.
                    foreach(var item in historiaSalarialCetil ?? new List<CetilHistoriaSalarial_MPP>())
                    {
                        DateTime fechaIniTemp = item.FECHAINI;
                        DateTime ultimoDiaMes = new DateTime(fechaIniTemp.Year, fechaIniTemp.Month, DateTime.DaysInMonth(fechaIniTemp.Year, fechaIniTemp.Month));
                        DateTime fechaFinTemp = (item.FECHAFIN <= ultimoDiaMes) ? item.FECHAFIN : ultimoDiaMes;
                        // Unlike the prepayment "DIASL" pass, matching ends at the clamped end,
                        // not at the month's last day.
                        var listaHistoriaSalarial = historiaSalarialConsolidada.Where(x =>
                        x.FECHAFIN >= fechaIniTemp && x.FECHAFIN <= fechaFinTemp);

                        if (listaHistoriaSalarial != null && listaHistoriaSalarial.Any())
                        {
                            //SI EXISTE INTERVALO SE EXTIENTE A SPA PARA QUE PARTICIPE EN LA LIQUIDACIÓN
                            foreach (var itemHistoriaSalarial in listaHistoriaSalarial)
                            {
                                // A mark of 2 tags CETIL rows. A row already marked 1 by the
                                // prepayment pass is overwritten with 2.
                                itemHistoriaSalarial.EXTENDIDO = 2;
                                itemHistoriaSalarial.FECHAINIORIGINAL = itemHistoriaSalarial.FECHAINI;
                                itemHistoriaSalarial.FECHAFINORIGINAL = itemHistoriaSalarial.FECHAFIN;
                                // Same widening rule as the prepayment pass: the earliest start
                                // and the latest end win.
                                itemHistoriaSalarial.FECHAINI = (itemHistoriaSalarial.FECHAINI <= fechaIniTemp) ? itemHistoriaSalarial.FECHAINI : fechaIniTemp;
                                itemHistoriaSalarial.FECHAFIN = (itemHistoriaSalarial.FECHAFIN >= fechaFinTemp) ? itemHistoriaSalarial.FECHAFIN : fechaFinTemp;
                                itemHistoriaSalarial.VALOR = 1;
                            }
                        }
                        else
                        {
                            // A month with no base row ending in the window gets one unit of time.
                            historiaSalarialConsolidada.Add(new HistoriaSalConsolidada_MPP()
                            {
                                EXTENDIDO = 2,
                                FECHAINI = fechaIniTemp,
                                FECHAFIN = fechaFinTemp,
                                VALOR = 1,
                            });
                        }
                    }
                } 
                else
                {
                    foreach (var item in historiaSalarialCetil ?? new List<CetilHistoriaSalarial_MPP>())
                    {
                        var fechaIniTemp = item.FECHAINI;
                        DateTime ultimoDiaMes = new DateTime(fechaIniTemp.Year, fechaIniTemp.Month, DateTime.DaysInMonth(fechaIniTemp.Year, fechaIniTemp.Month));
                        DateTime fechaFinTemp = (item.FECHAFIN <= ultimoDiaMes) ? item.FECHAFIN : ultimoDiaMes;

                        // Again the last matching row in list order receives the amount.
                        var itemHistoria = historiaSalarialConsolidada.LastOrDefault(x =>
                                x.FECHAFIN >= fechaIniTemp && x.FECHAFIN <= fechaFinTemp);

                        if (itemHistoria != null)
                        {
                            itemHistoria.EXTENDIDO = 2;
                            itemHistoria.VALORORIGINAL = itemHistoria.VALOR;
                            // The full CETIL value is added with no 30-day proration, unlike
                            // prepayment pieces.
                            itemHistoria.VALOR += item.VALOR;
                            itemHistoria.BASICO += item.VALOR;
                        }
                        else
                        {
                            // With no matching row, the CETIL amount becomes a new row with VALOR
                            // and BASICO equal.
                            historiaSalarialConsolidada.Add(new HistoriaSalConsolidada_MPP()
                            {
                                EXTENDIDO = 2,
                                FECHAINI = fechaIniTemp,
                                FECHAFIN = fechaFinTemp,
                                VALOR = item.VALOR,
                                BASICO = item.VALOR
                            });
                        }
                    }
                }
            }

            return historiaSalarialConsolidada;
        }

        /// <summary>
        /// Writes a labelled table of rows, optionally followed by a result line. Nothing is
        /// written when logging is off, when the current factor is not listed, or when the list is
        /// null or empty.
        /// </summary>
        void EscribirLog(
           string etiqueta,
           IEnumerable<ValorPeriodoFactor_M> lista,
           bool ordenarPorFecha = true,
           decimal? resultado = null,
           List<string> columnasVacias = null)
        {
            if (_log != null && _log.EscribirLog && _log.CodFactorLista.Contains(_codFactor) && lista != null && lista.Any())
            {
                // OrderBy is lazy; sorting happens when the foreach below enumerates the list.
                if (ordenarPorFecha)
                    lista = lista.OrderBy(x => x.Fecha);

                // i++ == 1 is true only for the first row, so the header is written once per
                // table.
                int i = 1;
                EscribirSalida("");
                EscribirSalida((etiqueta ?? ""));
                foreach (var item in lista)
                    EscribirSalidaModelo(item, i++ == 1, columnasVacias: columnasVacias);

                if (resultado.HasValue)
                {
                    EscribirSalida("");
                    EscribirSalida(String.Format("RESULTADO: {0:N}", resultado.Value));
                }
            }
        }

        /// <summary>
        /// Text-only variant with the same gate, except that there is no list to check.
        /// </summary>
        void EscribirLog(string texto)
        {
            if (_log != null && _log.EscribirLog && _log.CodFactorLista.Contains(_codFactor))
            {
                EscribirSalida("");
                EscribirSalida((texto ?? ""));
            }
        }

        void EscribirLogResultado(decimal resultado)
        {
            if (_log != null && _log.EscribirLog && _log.CodFactorLista.Contains(_codFactor))
            {
                EscribirSalida("");
                EscribirSalida(String.Format("RESULTADO: {0:N}", resultado));
            }
        }

        /// <summary>
        /// Only "Consola" and "Archivo" produce output; any other value of _log.Salida writes
        /// nothing. Callers perform the _log null check.
        /// </summary>
        void EscribirSalida(string texto = "")
        {
            if (_log.Salida == "Consola")
                Console.WriteLine(texto);
            else if (_log.Salida == "Archivo")
                _sw.WriteLine(texto);
        }

        /// <summary>
        /// The header holds the public instance property names joined by "; ". Each data line holds
        /// the values of the same property list, formatted by ObtenerValorLog.
        /// </summary>
        void EscribirSalidaModelo(ValorPeriodoFactor_M modelo, bool escribirEncabezado = false, List<string> columnasVacias = null)
        {
            string texto;

            // para valores decimales, ej. '100.00000' a '100.00'
            // para fechas, ej. '2020-01-10 00:00:00.000' a '2020-01-10'

            if (escribirEncabezado)
            {
                // escribir encabezado
                texto = String.Join("; ", typeof(ValorPeriodoFactor_M).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).Select(prop => prop.Name));
                if (_log.Salida == "Consola")
                    Console.WriteLine(texto);
                else if (_log.Salida == "Archivo")
                    _sw.WriteLine(texto);
            }

            // escribir valores
            texto = String.Join("; ",
                typeof(ValorPeriodoFactor_M).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).Select(prop =>
                ObtenerValorLog(prop.Name, prop.GetValue(modelo), columnasVacias)));

            if (_log.Salida == "Consola")
                Console.WriteLine(texto);
            else if (_log.Salida == "Archivo")
                _sw.WriteLine(texto);
        }

        /// <summary>
        /// Formats one property for the log. Names in columnasVacias become empty. Names starting
        /// with VALOR or FECHA, in any case, get number or date formatting.
        /// </summary>
        string ObtenerValorLog(string name, object valor, List<string> columnasVacias = null)
        {
            if (columnasVacias != null && columnasVacias.Contains(name))
            {
                return "";
            }

            if (name.ToUpperInvariant().StartsWith("VALOR"))
            {
                try
                {
                    // A null value is logged as zero rather than left empty.
                    decimal num = (valor != null) ? Convert.ToDecimal(valor) : 0;
                    num = Util.Redondeo(num, 5, 2);
                    return num.ToString();
                }
                catch
                {
                    // When conversion fails, the raw text of the value is logged instead.
                    return valor.ToString();
                }
            }
            else if (name.ToUpperInvariant().StartsWith("FECHA"))
            {
                try
                {
                    // A null value converts to DateTime.MinValue and is shown as 0001-01-01.
                    return Convert.ToDateTime(valor).ToString("yyyy-MM-dd");
                }
                catch
                {
                    return valor.ToString();
                }
            }
            else
                return valor.ToString();
        }
        /// <summary>
        /// Dispatches by tipo: 1 is days only, 2 and 5 are days against a base concept, and 3 and 4
        /// are IPC. Types 4 and 5 pass true as the fourth argument, which for ValorPromedioDiasBase
        /// selects the retirement date as the end date. Type 1 ignores codConceptoBase.
        /// </summary>
        decimal ValorPromedioTipo(string codConcepto, int mesesAtras, string codConceptoBase, int tipo,
                                 DateTime? fechaIniIncluirExcluir = null,
                                 DateTime? fechaFinIncluirExcluir = null,
                                 decimal incluirExcluir = 1)
        {
            // Only 1 (include) or 2 (exclude) is accepted; any other value throws before the cache
            // is consulted.
            if (incluirExcluir != 1 && incluirExcluir != 2)
            {
                throw new ApplicationException("El parámetro Incluir/Excluir tiene un valor desconocido. Debe ser 1 para incluir ó 2 para excluir");
            }


            // The cache key lists every argument, so calls that differ in any argument are cached
            // separately. Null dates appear as empty text, as in
            // "ValorPromedioTipo(DIASL,12,,1,,,1)".
            var nombreFuncion = String.Format(String.Format("ValorPromedioTipo({0},{1},{2},{3},{4},{5},{6})", codConcepto, mesesAtras, codConceptoBase, tipo, fechaIniIncluirExcluir, fechaFinIncluirExcluir, incluirExcluir));
            if (_funciones.ContainsKey(nombreFuncion))
                return (decimal)(_funciones[nombreFuncion]);

            decimal resultado;
            switch (tipo)
            {
                case 1:
                    resultado = ValorPromedioDias(codConcepto, mesesAtras, fechaIniIncluirExcluir, fechaFinIncluirExcluir, incluirExcluir); break;
                case 2:
                    resultado = ValorPromedioDiasBase(codConcepto, mesesAtras, codConceptoBase, fechaIniIncluirExcluir: fechaIniIncluirExcluir, fechaFinIncluirExcluir: fechaFinIncluirExcluir, incluirExcluir: incluirExcluir); break;
                case 3:
                    resultado = ValorPromedioIPC(codConcepto, mesesAtras, codConceptoBase, fechaIniIncluirExcluir: fechaIniIncluirExcluir, fechaFinIncluirExcluir: fechaFinIncluirExcluir, incluirExcluir: incluirExcluir); break;
                case 4:
                    resultado = ValorPromedioIPC(codConcepto, mesesAtras, codConceptoBase, true, fechaIniIncluirExcluir, fechaFinIncluirExcluir, incluirExcluir); break;
                case 5:
                    resultado = ValorPromedioDiasBase(codConcepto, mesesAtras, codConceptoBase, true, fechaIniIncluirExcluir, fechaFinIncluirExcluir, incluirExcluir); break;
                default:
                    throw new ApplicationException(String.Format("Tipo desconocido. Tipo: {0}", tipo));
            }

            // This key is added after the callee stores its own key, which is different, so the
            // two entries do not collide.
            _funciones.Add(nombreFuncion, resultado);
            return resultado;
        }
        /// <summary>
        /// Returns the sum of Valor over the rows for the concept up to _fechaFinLiquidacion,
        /// cached per concept, months back and inclusion/exclusion range.
        /// </summary>
        decimal ValorPromedioDias(string codConcepto, int mesesAtras,
                             DateTime? fechaIniIncluirExcluir = null,
                             DateTime? fechaFinIncluirExcluir = null,
                             decimal incluirExcluir = 1)
        {
            // Same caching pattern as ValorPromedioTipo, under its own key prefix.
            var nombreFuncion = String.Format(String.Format("ValorPromedioDias({0},{1},{2},{3},{4})", codConcepto, mesesAtras, fechaIniIncluirExcluir, fechaFinIncluirExcluir, incluirExcluir));
            if (_funciones.ContainsKey(nombreFuncion))
                return (decimal)(_funciones[nombreFuncion]);

            var fechaFinTemp = _fechaFinLiquidacion;
            decimal resultado = 0;
            // Delegates to the list-returning overload for the current employee, ending at
            // _fechaFinLiquidacion.
            var lista = ValorPromedioDias(_codEmpleado, codConcepto, mesesAtras, fechaFinTemp, true, fechaIniIncluirExcluir: fechaIniIncluirExcluir, fechaFinIncluirExcluir: fechaFinIncluirExcluir, incluirExcluir: incluirExcluir);

            if (lista == null || !lista.Any())
            {
                // An empty result is cached as zero and nothing is logged.
                _funciones.Add(nombreFuncion, resultado);
                return resultado;
            }
            else
            {
                resultado = lista.Sum(x => x.Valor);
                //escribir promedio
                EscribirLog("LISTA DEL CONCEPTO (" + codConcepto + ")", lista, resultado: resultado);
                _funciones.Add(nombreFuncion, resultado);
                return resultado;
            }

        }
        /// <summary>
        /// Returns the sum of Valor from a list of the concept that is loaded with the base-concept
        /// list and its earliest start date. When esRetiro is true the end date is _fechaRetiro
        /// instead of _fechaFinLiquidacion. If either list is empty, zero is cached and returned.
        /// </summary>
        decimal ValorPromedioDiasBase(string codConcepto, int mesesAtras, string codConceptoBase,
                                     bool esRetiro = false,
                                     DateTime? fechaIniIncluirExcluir = null,
                                     DateTime? fechaFinIncluirExcluir = null,
                                     decimal incluirExcluir = 1)
        {
            var nombreFuncion = String.Format(String.Format("ValorPromedioDiasBase({0},{1},{2},{3},{4},{5},{6})", codConcepto, mesesAtras, codConceptoBase, esRetiro, fechaIniIncluirExcluir, fechaFinIncluirExcluir, incluirExcluir));
            if (_funciones.ContainsKey(nombreFuncion))
                return (decimal)(_funciones[nombreFuncion]);

            DateTime fechaFinTemp;

            if (esRetiro)
            {
                // Throws without caching, so a later call with a retirement date set can still
                // succeed.
                if (!_fechaRetiro.HasValue)
                    throw new ApplicationException("el docente no tiene una fecha de retiro.");
                else
                    fechaFinTemp = _fechaRetiro.Value;
            }
            else
            {
                fechaFinTemp = _fechaFinLiquidacion;
            }

            decimal resultado = 0;
            // The base-concept list is loaded first, because its earliest start and its rows drive
            // the second query.
            var listaRetroNom = ValorPromedioDias(
                _codEmpleado, codConceptoBase, mesesAtras, fechaFinTemp, true);

            if (listaRetroNom == null || !listaRetroNom.Any())
            {
                _funciones.Add(nombreFuncion, resultado);
                return resultado;
            }

            //ESCRIBIR LISTA DEL CONCEPTO BASE
            EscribirLog("LISTA DEL CONCEPTO BASE (" + codConceptoBase + ")", listaRetroNom);
            // The earliest FechaIni of the base rows becomes the start passed to the concept
            // query.
            var fechaInicial = listaRetroNom.Min(x => x.FechaIni);

            // Passes the base list and the inclusion/exclusion range to the overload; the base
            // list query above received neither range argument.
            var listaAscensosEliminables = ValorPromedioDias(
                _codEmpleado, codConcepto, mesesAtras, fechaFinTemp, false,
                fechaInicial,
                null, null, listaRetroNom,
                false, true, fechaIniIncluirExcluir, fechaFinIncluirExcluir, incluirExcluir);

            if (listaAscensosEliminables == null || !listaAscensosEliminables.Any())
            {
                _funciones.Add(nombreFuncion, resultado);
                return resultado;
            }

            // Sums only the rows of the second list; the base rows are logged but not added.
            resultado = listaAscensosEliminables.Sum(x => x.Valor);
            //escribir promedio
            EscribirLog("LISTA DEL CONCEPTO (" + codConcepto + ")", listaAscensosEliminables, resultado: resultado);
            _funciones.Add(nombreFuncion, resultado);
            return resultado;
        }
    }
}
