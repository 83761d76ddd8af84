/*
 * Classifies prestación codes by checking them against fixed sets: two sets of subtype codes and
 * two of state codes, each with its own static method. Each method takes a nullable decimal and
 * returns false for null. Otherwise it truncates the value to int, casts that to the enum and
 * looks it up in a HashSet built once when the type initializes. A code with no matching member is
 * not in the set, so the method returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvbeLio.PE.Modelo
{
    public class ValidacionesOT
    {
        /// <summary>
        /// Readonly fixes only the reference; the set is private and is not changed after
        /// construction anywhere in this class.
        /// </summary>
        private static readonly HashSet<EnumTipoPrestacionOT> TiposFallecimiento =
            new HashSet<EnumTipoPrestacionOT>
            {
                EnumTipoPrestacionOT.SustitucionPensional,
                EnumTipoPrestacionOT.PensionPosmorten20A,
                EnumTipoPrestacionOT.PensionPosmorten18A,
                EnumTipoPrestacionOT.PensionSobrevivientes
            };

        private static readonly HashSet<EnumTipoPrestacionOT> TiposInvalidez =
            new HashSet<EnumTipoPrestacionOT>
            {
                EnumTipoPrestacionOT.PensionAnticipadaVejezInvalidezLey100,
                EnumTipoPrestacionOT.PensionInvalidezLey91,
                EnumTipoPrestacionOT.PensionInvalidezLey100,
                EnumTipoPrestacionOT.IndemnizacionSustitutivaInvalidezLey100
            };

        private static readonly HashSet<EnumEstadoPrestacionOT> EstadosAprobacionFinal =
            new HashSet<EnumEstadoPrestacionOT>
            {
                EnumEstadoPrestacionOT.EnSustanciacion,
                EnumEstadoPrestacionOT.LiquidacionDevueltaGALBEDEX,
                EnumEstadoPrestacionOT.ProcesoActoDevuelto,
                EnumEstadoPrestacionOT.ProcesoActoDevueltoGALBEDEX,
                EnumEstadoPrestacionOT.RecursoInterpuesto
            };

        private static readonly HashSet<EnumEstadoPrestacionOT> EstadosPagoRechazado =
            new HashSet<EnumEstadoPrestacionOT>
            {
                EnumEstadoPrestacionOT.SustanciacionRechazoPago,
                EnumEstadoPrestacionOT.SustanciacionRechazoPagoActo
            };

        public static bool EsFallecimiento(decimal? codSubTipoPrestacion)
        {
            // && short-circuits, so a null code never reaches .Value. The decimal-to-int cast
            // drops the fraction toward zero, so 7.9m is tested as 7, and it throws
            // OverflowException for values outside the int range.
            bool resultado = codSubTipoPrestacion.HasValue
                && TiposFallecimiento.Contains((EnumTipoPrestacionOT)(int)codSubTipoPrestacion.Value);

            return resultado;
        }

        public static bool EsInvalidez(decimal? codSubTipoPrestacion)
        {
            bool resultado = codSubTipoPrestacion.HasValue
                && TiposInvalidez.Contains((EnumTipoPrestacionOT)(int)codSubTipoPrestacion.Value);

            return resultado;
        }

        public static bool EsAprobacionFinal(decimal? codEstadoPrestacion)
        {
            // Same pattern over state codes. The result is true only for the five states in
            // EstadosAprobacionFinal, and false for null.
            bool resultado = codEstadoPrestacion.HasValue
                && EstadosAprobacionFinal.Contains((EnumEstadoPrestacionOT)(int)codEstadoPrestacion.Value);

            return resultado;
        }

        public static bool EsPagoRechazado(decimal? codEstadoPrestacion)
        {
            bool resultado = codEstadoPrestacion.HasValue
                && EstadosPagoRechazado.Contains((EnumEstadoPrestacionOT)(int)codEstadoPrestacion.Value);

            return resultado;
        }
    }
}
