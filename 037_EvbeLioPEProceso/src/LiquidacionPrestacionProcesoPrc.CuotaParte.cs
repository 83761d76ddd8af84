/*
 * Computes cuota parte factor values for a benefit liquidation. For an ordinary entity factor it
 * turns that entity's configured days into a percentage of the total benefit days and, unless a
 * percentage is requested, into a peso share of the total benefit value. The GALBEDEX factors
 * instead get what remains after the other entities' days, values or percentages are subtracted.
 * Results are memoized in _funciones, read earlier factors through ObtenerFormulaValor, and set
 * _codTercero as a side effect, so entity factors must be liquidated at lower priority before the
 * GALBEDEX ones. BonipegModo checks a mode number, dispatches to Bonipeg or Bonipeg2 and caches
 * the result.
 */
using EVROLIN.HG.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Particular.PE;
using AliasNumeroDet_MH = EvbeLio.PP.Modelo.AliasNumeroDet_MH;

namespace EvbeLio.PE.Proceso
{
    public partial class LiquidacionPrestacionProcesoPrc : BasePrc
    {
        /// <summary>
        /// Cuotas partes: Retorna el porcentaje o la sumatoria en pesos de un factor
        /// </summary>
        /// <param name="retornarPorcentaje">Indica si retornar el porcentaje o el valor en pesos de un factor de cuotas parte</param>
        /// <returns>El porcentaje o la sumatoria en pesos de un factor de cuotas parte</returns>
        private decimal CuotaParteValor(bool retornarPorcentaje = false)
        {
            // The cache key combines the current factor code and the flag, so each factor/flag
            // pair is computed once per cache lifetime and later calls return the stored value.
            string key = $"CuotaParteValor({_codFactor},{retornarPorcentaje})";
            if (_funciones.ContainsKey(key)) return (decimal)_funciones[key];

            decimal resultado = 0;

            // With no cuota parte entities for the benefit, every factor resolves to 0, and that 0
            // is cached too.
            List<PensionFondoPrivado_MPE> entidadesCuotaParte = SeleccionarPensionFondoCuotaParte(_codPrestacion);
            if (entidadesCuotaParte == null || !entidadesCuotaParte.Any())
            {
                _funciones.Add(key, resultado);
                return resultado;
            }

            // The GALBEDEX factors are not read from a formula; they get whatever remains after the
            // other entities' shares.
            if (_codFactor == "FVALOR_FM" || _codFactor == "FPORCP_FM")
            {
                // For these two codes the factor code alone chooses days, value or percentage;
                // retornarPorcentaje has no effect.
                resultado = CuotaParteFM(entidadesCuotaParte);
                _funciones.Add(key, resultado);
                return resultado;
            }

            // Obtener los calculos que se realizan en otros diferentes a GALBEDEX

            List<AliasNumeroDet_MH> factorLista = _liquidacionPrestacionProcesoBD.SeleccionarAliasNumeroDet("LIQ_FACCUOPAR")
                ?.OrderBy(x => x.CODENTRADA)
                .ToList();

            // CODSALIDA holds a comma-separated list of output factor codes, and the matching
            // row's CODENTRADA names the formula factor that holds the entity's days; ordering by
            // CODENTRADA makes the first match deterministic when several rows list the same code.
            AliasNumeroDet_MH factorRef = factorLista?.FirstOrDefault(y => y.CODSALIDA.Split(',').Contains(_codFactor));
            if (factorRef == null) throw new ApplicationException("Esta factor no esta configurado para el calculo de cuotas partes. CodAliasNumero: LIQ_FACCUOPAR");

            // A missing formula row, or a value of zero or less, means the entity contributes
            // nothing, and 0 is cached.
            PrestacionFormula_MPE formulaCP = _formulaLista.FirstOrDefault(x => x.CODFACTOR == factorRef.CODENTRADA);
            if (formulaCP == null || formulaCP.VALOR <= 0)
            {
                _funciones.Add(key, resultado);
                return resultado;
            }

            // Obtener factor de dias
            string diasFactor = _liquidacionPrestacionProcesoBD.SeleccionarAliasNumeroDet("PREPENCONF", "LIQCUOPAR_DIATOTAL");
            if (string.IsNullOrWhiteSpace(diasFactor)) throw new ApplicationException("No se ha configurado el factor que corresponde al total de días. CodAliasNumero: PREPENCONF, CodEntrada: LIQCUOPAR_DIATOTAL");
            // The total days act as the divisor below, so they must already be computed and
            // positive.
            if (ObtenerFormulaValor(diasFactor) <= 0) throw new ApplicationException($"La cantidad de días total de la prestación ({diasFactor}) no se ha calculado o es igual a cero. Revisar prioridad de liquidación");

            // The result is attributed to the third party of the entity's formula row.
            _codTercero = formulaCP.CODTERCERO;
            // Example: 1800 entity days against 7200 total days gives 1800 * 100 / 7200 = 25
            // percent.
            resultado = formulaCP.VALOR * 100 / ObtenerFormulaValor(diasFactor);
            if (!retornarPorcentaje)
            {
                string valorFactor = _liquidacionPrestacionProcesoBD.SeleccionarAliasNumeroDet("PREPENCONF", "LIQCUOPAR_VALTOTAL");
                if (string.IsNullOrWhiteSpace(valorFactor)) throw new ApplicationException("No se ha configurado el factor que corresponde al total de la prestación. CodAliasNumero: PREPENCONF, CodEntrada: LIQCUOPAR_VALTOTAL");
                if (ObtenerFormulaValor(valorFactor) <= 0) throw new ApplicationException($"El valor total de la prestación ({valorFactor}) no se ha calculado o es igual a cero. Revisar prioridad de liquidación");
                // Continuing the example, a total value of 4,000,000 gives 4,000,000 * 25 / 100 =
                // 1,000,000 pesos.
                resultado = ObtenerFormulaValor(valorFactor) * resultado / 100;
            }

            _funciones.Add(key, resultado);
            return resultado;
        }

        /// <summary>
        /// Has no cache of its own; CuotaParteValor stores its result under the caller's key.
        /// </summary>
        private decimal CuotaParteFM(List<PensionFondoPrivado_MPE> entidadesCuotaParte)
        {
            // The remainder is always attributed to this fixed third-party code instead of a
            // configured entity.
            int fondoMagisterioTercero = -1;

            decimal resultado = 0;

            List<AliasNumeroDet_MH> factorLista = _liquidacionPrestacionProcesoBD.SeleccionarAliasNumeroDet("LIQ_FACCUOPAR")
                ?.OrderBy(x => x.CODENTRADA)
                .ToList();

            // Unlike the entity path, an empty configuration here throws rather than returning 0,
            // because the remainder cannot be derived without it.
            if (factorLista == null || !factorLista.Any()) throw new ApplicationException("No estan configurados los factores para el calculo de cuotas partes. CodAliasNumero: LIQ_FACCUOPAR");

            // Obtener los valores de las otras entidades

            if (_codFactor == "FDIAS_FM")
            {
                // Validar que los factores calculadas en otras entidades tienen menor prioridad que el factor de GALBEDEX
                if (_formulaLista.Any(x => factorLista.Exists(y => y.CODENTRADA == x.CODFACTOR) && x.PRIORIDAD >= _formula.PRIORIDAD)) throw new ApplicationException("Los factores de cuotas partes de otras entidades deben tener menor prioridad (calcularse primero) que el factor de GALBEDEX");

                string diasFactor = _liquidacionPrestacionProcesoBD.SeleccionarAliasNumeroDet("PREPENCONF", "LIQCUOPAR_DIATOTAL");
                if (string.IsNullOrWhiteSpace(diasFactor)) throw new ApplicationException("No se ha configurado el factor que corresponde al total de días. CodAliasNumero: PREPENCONF, CodEntrada: LIQCUOPAR_DIATOTAL");
                if (ObtenerFormulaValor(diasFactor) <= 0) throw new ApplicationException($"La cantidad de días total de la prestación ({diasFactor}) no se ha calculado o es igual a cero. Revisar prioridad de liquidación");

                _codTercero = fondoMagisterioTercero;
                // Each entity counts its DIASDIVIDIDOS, or DIAS when that is null; for example,
                // 7200 total days minus 1800 and 1200 leaves 4200 days.
                resultado = ObtenerFormulaValor(diasFactor) - entidadesCuotaParte.Sum(x => x.DIASDIVIDIDOS ?? x.DIAS);
            }

            // For the value factor, the priority check and the sum both use the first code in each
            // CODSALIDA, the entities' peso outputs.
            if (_codFactor == "FVALOR_FM")
            {
                // Validar que los factores calculadas en otras entidades tienen menor prioridad que el factor de GALBEDEX
                if (_formulaLista.Any(x => factorLista.Exists(y => y.CODSALIDA.Split(',')[0] == x.CODFACTOR) && x.PRIORIDAD >= _formula.PRIORIDAD)) throw new ApplicationException("Los factores de cuotas partes de otras entidades deben tener menor prioridad (calcularse primero) que el factor de GALBEDEX");

                decimal valoresEntidades = 0;
                // Every configured row is summed, whether or not its entity appears in
                // entidadesCuotaParte.
                foreach (AliasNumeroDet_MH factorEntidad in factorLista) valoresEntidades += ObtenerFormulaValor(factorEntidad.CODSALIDA.Split(',')[0]);

                string valorFactor = _liquidacionPrestacionProcesoBD.SeleccionarAliasNumeroDet("PREPENCONF", "LIQCUOPAR_VALTOTAL");
                if (string.IsNullOrWhiteSpace(valorFactor)) throw new ApplicationException("No se ha configurado el factor que corresponde al total de la prestación. CodAliasNumero: PREPENCONF, CodEntrada: LIQCUOPAR_VALTOTAL");
                if (ObtenerFormulaValor(valorFactor) <= 0) throw new ApplicationException($"El valor total de la prestación ({valorFactor}) no se ha calculado o es igual a cero. Revisar prioridad de liquidación");

                _codTercero = fondoMagisterioTercero;
                // Example: a total of 4,000,000 minus entity values of 1,000,000 and 600,000
                // leaves 2,400,000.
                resultado = ObtenerFormulaValor(valorFactor) - valoresEntidades;
            }

            if (_codFactor == "FPORCP_FM")
            {
                // Validar que los factores calculadas en otras entidades tienen menor prioridad que el factor de GALBEDEX
                if (_formulaLista.Any(x => factorLista.Exists(y => y.CODSALIDA.Split(',').Length > 1 && y.CODSALIDA.Split(',')[1] == x.CODFACTOR) && x.PRIORIDAD >= _formula.PRIORIDAD)) throw new ApplicationException("Los factores de cuotas partes de otras entidades deben tener menor prioridad (calcularse primero) que el factor de GALBEDEX");

                // Only rows whose CODSALIDA has a second code, the percentage output, take part in
                // the check and the sum.
                decimal porcentajes = 0;
                foreach (AliasNumeroDet_MH factorEntidad in factorLista)
                {
                    if (factorEntidad.CODSALIDA.Split(',').Length > 1) porcentajes += ObtenerFormulaValor(factorEntidad.CODSALIDA.Split(',')[1]);
                }

                _codTercero = fondoMagisterioTercero;
                // Example: entity percentages of 25 and 15 leave 100 - 40 = 60 percent.
                resultado = 100 - porcentajes;
            }

            // Any other factor code leaves the result at 0 and _codTercero unchanged.
            return resultado;
        }

        private decimal BonipegModo(int mesesAtras, string codConceptoBase, int modo)
        {
            string key = $"BonipegModo({mesesAtras},{codConceptoBase},{modo})";
            if (_funciones.ContainsKey(key)) return (decimal)_funciones[key];
            // The switch only validates; any mode outside 1 to 5 throws before anything is cached.
            switch (modo)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    break;
                default: throw new ApplicationException($"Modo desconocido. Valores admitidos: 1 (Completar días), 2 (No completar días), 3 (Nueva función - Completar días), 4 (Nueva función - No completar días)");
            }

            decimal resultado = 0;

            // Odd modes 1 and 3 pass true as the third argument and even modes 2 and 4 pass false,
            // to Bonipeg and Bonipeg2 respectively.
            if (modo == 1 || modo == 2) resultado = Bonipeg(mesesAtras, codConceptoBase, modo == 1);
            if (modo == 3 || modo == 4) resultado = Bonipeg2(mesesAtras, codConceptoBase, modo == 3);
            // Mode 5 calls Bonipeg with false as the third argument and an extra fourth argument
            // set to true.
            if (modo == 5) resultado = Bonipeg(mesesAtras, codConceptoBase, false, true);
            _funciones.Add(key, resultado);
            return resultado;
        }
    }
}
