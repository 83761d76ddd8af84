/*
 * Calculates indemnity amounts for a benefit settlement year by year from the employee's salary
 * history, and counts the days owed by quota-part funds. Indemnizacion and IndemnizacionColeccion
 * work the same way. They bound dates with the labor history and load salary rows through
 * CargarHistoriaSalarialLocal. Then, for each calendar year, they take a day count from a base
 * concept and turn a concept's value into a weekly amount, scaled by weeks and a percentage. Each
 * year's amount is compounded by yearly adjustment factors and added to the total. CuotaParteDias
 * takes the funds from SeleccionarPensionFondoCuotaParte and returns the days of the next fund
 * whose formula is not yet calculated, storing that fund in _codTercero. The three calculations
 * memoize their result in the shared _funciones dictionary, keyed by method name and arguments.
 */
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.Modelo.PE;
using HistoriaSalConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaSalConsolidada_MPP;
using HistoriaLabConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaLabConsolidada_MPP;

namespace EvbeLio.PE.Proceso
{
    public partial class LiquidacionPrestacionProcesoPrc : BasePrc
    {
        #region 3. CONCEPTOS/COLECCIÓN

        private decimal Indemnizacion(string codConcepto, string codConceptoBase, decimal porcentajeLibre)
        {
            // The cache key embeds every argument, so calls that differ only in the percentage get
            // separate entries.
            string keyFunction = string.Format("Indemnizacion({0},{1},{2})", codConcepto, codConceptoBase, porcentajeLibre);

            // A cache hit returns before any query, so a repeated call within the same run costs
            // nothing.
            if (_funciones.ContainsKey(keyFunction)) return (decimal)_funciones[keyFunction];

            decimal valorIndemnizacion = 0;

            List<HistoriaLabConsolidada_MPP> listaHistoriaLaboral = _liquidacionPrestacionProcesoBD.SeleccionarHistoriaLaboral(_codEmpleado, null);

            if (listaHistoriaLaboral == null) throw new ApplicationException("No fue posible cargar la información laboral del empleado");

            // An empty labor history makes Min throw InvalidOperationException; only null is
            // turned into the ApplicationException above.
            DateTime fechaIni = listaHistoriaLaboral.Min(x => x.FECHAINI);
            // An open-ended employment row, with a null FECHAFIN, counts as ending at the
            // settlement end date.
            DateTime fechaFin = listaHistoriaLaboral.Max(x => x.FECHAFIN ?? _fechaFinLiquidacion);

            // CONSULTAR LA HISTORIA SALARIAL
            List<HistoriaSalConsolidada_MPP> historiaSalarial = CargarHistoriaSalarialLocal(_codEmpleado, fechaIni, fechaFin);

            if (historiaSalarial == null || !historiaSalarial.Any())
            {
                // An empty result is cached as zero too, so the lookup is not repeated.
                _funciones.Add(keyFunction, valorIndemnizacion);
                return valorIndemnizacion;
            }

            DateTime fechaIniHS = historiaSalarial.Min(x => x.FECHAFIN);
            DateTime fechaFinHS = historiaSalarial.Max(x => x.FECHAFIN);

            // Years run inclusively from the earliest to the latest FECHAFIN year of the salary
            // rows. A year in between with no rows still gets an iteration, but with an empty
            // local list.
            for (int keyPeriodo = fechaIniHS.Year; keyPeriodo <= fechaFinHS.Year; keyPeriodo++)
            {
                var registroHSPeriodo = historiaSalarial.Where(x => x.FECHAFIN.Year == keyPeriodo).ToList();

                if (registroHSPeriodo == null || !historiaSalarial.Any()) continue;

                // The base concept is averaged over the single calendar year, fed only that year's
                // salary rows; its per-row Dias give the day count.
                var valorConceptoBase = ValorPromedioDias(
                    _codEmpleado,
                    codConceptoBase,
                    12,
                    new DateTime(keyPeriodo, 12, 31),
                    false,
                    fechaIniMinima: new DateTime(keyPeriodo, 01, 01),
                    valorConceptoListaLocal: registroHSPeriodo);

                if (valorConceptoBase == null || !valorConceptoBase.Any()) continue;

                EscribirLog(string.Format("LISTA DEL CONCEPTO BASE ({0}). PERIODO: {1}", codConceptoBase, keyPeriodo), valorConceptoBase);

                // numeroDias sets the number of weeks below and is passed to the second average,
                // so both concepts refer to the same days.
                int numeroDias = valorConceptoBase.Sum(x => x.Dias);

                var valorConcepto = ValorPromedioDias(_codEmpleado, codConcepto, 12, new DateTime(keyPeriodo, 12, 31), false, new DateTime(keyPeriodo, 01, 01), numeroDias, registroHSPeriodo, valorConceptoBase);

                if (valorConcepto == null || !valorConcepto.Any()) continue;

                decimal valorPeriodo = valorConcepto?.Sum(x => x.Valor) ?? 0;
                // Worked example: a yearly Valor sum of 3,000,000 becomes 3,000,000 / 30 * 7 =
                // 700,000.
                valorPeriodo = valorPeriodo / 30 * 7; // Numero de cesantias / 30 * 7
                decimal cantidadSemanas = Convert.ToDecimal(numeroDias) / 7;
                // Continuing: 360 days give 51.43 weeks, and 50 percent gives 700,000 * 51.43 *
                // 0.5 = 18,000,000.
                valorPeriodo *= cantidadSemanas * (porcentajeLibre / 100);

                //Consultar el IPC
                for (int keyPeriodoIPC = keyPeriodo; keyPeriodoIPC < fechaFinHS.Year; keyPeriodoIPC++)
                {
                    // A missing adjustment row yields a factor of 0, which leaves the amount
                    // unchanged for that year.
                    decimal IPC = _liquidacionPrestacionProcesoBD.SeleccionarTablaAjusteDet(1, keyPeriodoIPC, 12)?.FACTOR ?? 0;
                    // Factors compound from the period's own year up to, but not including, the
                    // last salary year. Period Y-2 gets the factors of Y-2 and Y-1, and the last
                    // year gets none.
                    valorPeriodo += valorPeriodo * IPC / _divisorIPC;
                }

                valorIndemnizacion += valorPeriodo;

                EscribirLog(string.Format("LISTA DEL CONCEPTO ({0}). PERIODO: {1}. CANTIDAD SEMANAS: {2}. PROMEDIO PERIODO: {3}", codConcepto, keyPeriodo, cantidadSemanas, valorPeriodo), valorConcepto);
            }

            EscribirLogResultado(valorIndemnizacion);

            _funciones.Add(keyFunction, valorIndemnizacion);
            return valorIndemnizacion;
        }

        /// <summary>
        /// Same yearly scheme as Indemnizacion, but applied to every concept of a collection. Each
        /// concept is compounded separately and then summed into the total.
        /// </summary>
        private decimal IndemnizacionColeccion(string codColeccion, string codConceptoBase, decimal porcentajeLibre)
        {
            string keyFunction = string.Format("IndemnizacionColeccion({0},{1},{2})", codColeccion, codConceptoBase, porcentajeLibre);

            if (_funciones.ContainsKey(keyFunction)) return (decimal)_funciones[keyFunction];

            decimal valorIndemnizacion = 0;

            List<HistoriaLabConsolidada_MPP> listaHistoriaLaboral = _liquidacionPrestacionProcesoBD.SeleccionarHistoriaLaboral(_codEmpleado, null);

            if (listaHistoriaLaboral == null) throw new ApplicationException("No fue posible cargar la información laboral del empleado");

            DateTime fechaIni = listaHistoriaLaboral.Min(x => x.FECHAINI);
            DateTime fechaFin = listaHistoriaLaboral.Max(x => x.FECHAFIN ?? _fechaFinLiquidacion);

            // CONSULTAR LA HISTORIA SALARIAL
            List<HistoriaSalConsolidada_MPP> historiaSalarial = CargarHistoriaSalarialLocal(_codEmpleado, fechaIni, fechaFin);

            if (historiaSalarial == null || !historiaSalarial.Any())
            {
                _funciones.Add(keyFunction, valorIndemnizacion);
                return valorIndemnizacion;
            }

            DateTime fechaIniHS = historiaSalarial.Min(x => x.FECHAFIN);
            DateTime fechaFinHS = historiaSalarial.Max(x => x.FECHAFIN);

            for (int keyPeriodo = fechaIniHS.Year; keyPeriodo <= fechaFinHS.Year; keyPeriodo++)
            {
                var registroHSPeriodo = historiaSalarial.Where(x => x.FECHAFIN.Year == keyPeriodo).ToList();

                if (registroHSPeriodo == null || !historiaSalarial.Any()) continue;

                var valorConceptoBase = ValorPromedioDias(
                    _codEmpleado,
                    codConceptoBase,
                    12,
                    new DateTime(keyPeriodo, 12, 31),
                    false,
                    fechaIniMinima: new DateTime(keyPeriodo, 01, 01),
                    valorConceptoListaLocal: registroHSPeriodo);

                if (valorConceptoBase == null || !valorConceptoBase.Any()) continue;

                EscribirLog(string.Format("LISTA DEL CONCEPTO BASE ({0}). PERIODO: {1}", codConceptoBase, keyPeriodo), valorConceptoBase);

                int numeroDias = valorConceptoBase.Sum(x => x.Dias);

                // Recorrer componentes
                var valorCombinacion = _liquidacionPrestacionProcesoBD.SeleccionarColeccionConceptoLista(codColeccion);

                foreach (var combinacion in valorCombinacion)
                {

                    //Si el concepto esta vacio del periodo, se salta de ese concepto ya que no genera valor
                    var valorConcepto = ValorPromedioDias(_codEmpleado, combinacion.CODCONCEPTO, 12, new DateTime(keyPeriodo, 12, 31), false, new DateTime(keyPeriodo, 01, 01), numeroDias, registroHSPeriodo, valorConceptoBase, true, true);

                    if (valorConcepto == null || !valorConcepto.Any()) continue;

                    // The collection path sums ValorFraccion rather than Valor and divides by an
                    // extra 12 before the weekly conversion.
                    decimal valorPeriodo = valorConcepto?.Sum(x => x.ValorFraccion) ?? 0;
                    valorPeriodo = valorPeriodo / 12 / 30 * 7; // Numero de cesantias / 30 * 7
                    decimal cantidadSemanas = Convert.ToDecimal(numeroDias) / 7;
                    valorPeriodo *= cantidadSemanas * (porcentajeLibre / 100);

                    //Consultar el IPC
                    for (int keyPeriodoIPC = keyPeriodo; keyPeriodoIPC < fechaFinHS.Year; keyPeriodoIPC++)
                    {
                        decimal IPC = _liquidacionPrestacionProcesoBD.SeleccionarTablaAjusteDet(1, keyPeriodoIPC, 12)?.FACTOR ?? 0;
                        valorPeriodo += valorPeriodo * IPC / _divisorIPC;
                    }

                    // Each component adds its own adjusted amount, so a collection of three
                    // concepts adds three terms per year.
                    valorIndemnizacion += valorPeriodo;

                    EscribirLog(string.Format("LISTA DEL CONCEPTO ({0}). PERIODO: {1}. CANTIDAD SEMANAS: {2}. PROMEDIO PERIODO: {3}", combinacion.CODCONCEPTO, keyPeriodo, cantidadSemanas, valorPeriodo), valorConcepto);
                }
            }

            EscribirLogResultado(valorIndemnizacion);

            _funciones.Add(keyFunction, valorIndemnizacion);
            return valorIndemnizacion;
        }

        /// <summary>
        /// Both overloads return only salary rows of TIPO "L", mapped to the consolidated model.
        /// Any such row with a null FECHAINI, FECHAFIN or BASICO makes the .Value calls throw.
        /// </summary>
        private List<HistoriaSalConsolidada_MPP> CargarHistoriaSalarialLocal(decimal codEmpleado, DateTime fechaIni, DateTime fechaFin)
        {
            // CONSULTAR LA HISTORIA SALARIAL

            using (var proceso = new ValidacionInformacionCertificacionPrc(Motor))
            {
                List<HistoriaSalarial_MPP> lista = proceso.CargarHistoriaSalarialXEntidad(codEmpleado, false);

                // A history with no "L" rows is an error here, not an empty result.
                if (lista == null || !lista.Any(x => x.TIPO == "L")) throw new ApplicationException("No cargo ningún registro de historia salarial");

                // CREAR LA LISTA DE RETORNO
                List<HistoriaSalConsolidada_MPP> historiaSalarial = lista
                    .Where(x => x.TIPO == "L")
                    .Select(x => new HistoriaSalConsolidada_MPP()
                    {
                        CODENTIDAD = x.CODENTIDAD,
                        CODEMPLEADO = x.CODEMPLEADO,
                        FECHAINI = x.FECHAINI.Value,
                        FECHAFIN = x.FECHAFIN.Value,
                        NUMVINCULACION = x.NUMVINCULACION,
                        GRADO = x.GRADO,
                        CODCONCEPTO = x.CODCONCEPTO,
                        CONCEPTO = x.CONCEPTO,
                        VALOR = x.VALOR,
                        BASICO = x.BASICO.Value,
                        TIPOCONCEPTO = x.TIPOCONCEPTO,
                        TIPO = x.TIPO
                    })
                    .ToList();

                return historiaSalarial;
            }
        }

        /// <summary>
        /// Overload with only the employee code; the body is the same as the overload above.
        /// </summary>
        private List<HistoriaSalConsolidada_MPP> CargarHistoriaSalarialLocal(decimal codEmpleado)
        {
            using (var proceso = new ValidacionInformacionCertificacionPrc(Motor))
            {
                List<HistoriaSalarial_MPP> lista = proceso.CargarHistoriaSalarialXEntidad(codEmpleado, false);

                if (lista == null || !lista.Any(x => x.TIPO == "L")) throw new ApplicationException("No cargo ningún registro de historia salarial");

                // CREAR LA LISTA DE RETORNO
                List<HistoriaSalConsolidada_MPP> historiaSalarial = lista
                    .Where(x => x.TIPO == "L")
                    .Select(x => new HistoriaSalConsolidada_MPP()
                    {
                        CODENTIDAD = x.CODENTIDAD,
                        CODEMPLEADO = x.CODEMPLEADO,
                        FECHAINI = x.FECHAINI.Value,
                        FECHAFIN = x.FECHAFIN.Value,
                        NUMVINCULACION = x.NUMVINCULACION,
                        GRADO = x.GRADO,
                        CODCONCEPTO = x.CODCONCEPTO,
                        CONCEPTO = x.CONCEPTO,
                        VALOR = x.VALOR,
                        BASICO = x.BASICO.Value,
                        TIPOCONCEPTO = x.TIPOCONCEPTO,
                        TIPO = x.TIPO
                    })
                    .ToList();

                return historiaSalarial;
            }
        }

        /// <summary>
        /// Picks the quota-part source by settlement type, checking _esPension before _esOT.
        /// Neither flag set is an error.
        /// </summary>
        private List<PensionFondoPrivado_MPE> SeleccionarPensionFondoCuotaParte(decimal codPrestacion)
        {
            List<PensionFondoPrivado_MPE> listaCuotaParte = new List<PensionFondoPrivado_MPE>();

            if (_esPension)
            {
                listaCuotaParte = _liquidacionPrestacionProcesoBD.SeleccionarPensionFondoCuotaParte(codPrestacion);
            }
            else if (_esOT)
            {
                listaCuotaParte = _liquidacionPrestacionProcesoBD.SeleccionarPensionFondoOTCuotaParte(codPrestacion);
            }
            else
            {
                throw new ApplicationException("Operación no permitida, Prestacion no definida");
            }

            using (var motor = new PrestacionPensionPrc(base.Motor))
            {
                // Funds whose codes are in this configured array are dropped from the result, so
                // only the remaining funds share the quota.
                decimal[] fondosPrivados = motor.ObtenerArrayDecimal("CODFONPRIVADO", "");
                listaCuotaParte = listaCuotaParte.FindAll(x => !fondosPrivados.Contains(x.CODFONDOPRIVADO));
                return listaCuotaParte;
            }
        }

        private decimal CuotaParteDias()
        {
            // The key holds only _codFactor, so a second call with the same factor returns the
            // first value even if other fields have changed since.
            string keyFunction = "CuotaParteDias(" + _codFactor + ")";
            if (_funciones.ContainsKey(keyFunction)) return (decimal)_funciones[keyFunction];

            decimal valor = 0;

            List<PensionFondoPrivado_MPE> listaCuotaParte = SeleccionarPensionFondoCuotaParte(_codPrestacion);
            if (listaCuotaParte == null || !listaCuotaParte.Any())
            {
                _funciones.Add(keyFunction, valor);
                return valor;
            }

            // The FDIAS_FM factor is handled entirely by CuotaParteFM and skips the configuration
            // check below.
            if (_codFactor == "FDIAS_FM")
            {
                valor = CuotaParteFM(listaCuotaParte);
                _funciones.Add(keyFunction, valor);
                return valor;
            }

            // Validar que el factor se encuentre en la lista
            List<AliasNumeroDet_MH> factorLista = _liquidacionPrestacionProcesoBD.SeleccionarAliasNumeroDet("LIQ_FACCUOPAR")?.OrderBy(x => x.CODENTRADA)?.ToList();

            if (factorLista == null || !factorLista.Any(x => x.CODENTRADA == _codFactor))
                throw new ApplicationException("Esta factor no esta configurado para el calculo de días en cuotas partes. CodAliasNumero: LIQ_FACCUOPAR");

            // The first fund, in list order, for which EsFormulaCalculada reports false is the one
            // whose days are counted on this call.
            var siguienteEntidad = listaCuotaParte
            .FirstOrDefault(x => !EsFormulaCalculada(factorLista.Select(y => y.CODENTRADA).ToList(), x.CODFONDOPRIVADO));

            // When every fund already counts as calculated, zero is cached and _codTercero keeps
            // its previous value.
            if (siguienteEntidad == null)
            {
                _funciones.Add(keyFunction, valor);
                return valor;
            }

            // _codTercero is set here only on a computed result; a cache hit returns without
            // touching it.
            _codTercero = siguienteEntidad.CODFONDOPRIVADO;

            // A fund can have several rows. Each row adds DIASDIVIDIDOS when present and otherwise
            // its DIAS, so rows of 100 and 50 days give 150.
            valor = listaCuotaParte
                .Where(x => x.CODFONDOPRIVADO == siguienteEntidad.CODFONDOPRIVADO)
                .Sum(x => x.DIASDIVIDIDOS ?? x.DIAS);

            _funciones.Add(keyFunction, valor);
            return valor;
        }

        #endregion
    }
}
