/*
 * Holds the computed figures of one bono calculation: percentage, values and factors, cut-off and
 * redemption values, interest rate, payment value and salary base with their dates. It mirrors
 * CalculoPrestacionBono_MPE property for property in PascalCase, except that ValorCuotaIxdedor
 * stands where that class has VALORCUOTAFNPSM.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class CalculoPrestacionBono_M
    {
        public decimal CodCalculoPrestacionBono { get; set; }
        public decimal CodPrestacion { get; set; }
        public decimal PorcentajePR { get; set; }
        public decimal ValorPR { get; set; }
        public decimal ValorFac1 { get; set; }
        public decimal ValorAR { get; set; }
        public decimal ValorFac2 { get; set; }
        public decimal ValorFac3 { get; set; }
        public decimal ValorCuotaParte { get; set; }
        public string Estado { get; set; }
        public DateTime? FechaCorte { get; set; }
        public decimal ValorBonoFechaCorte { get; set; }

        /// <summary>
        /// Copying to or from CalculoPrestacionBono_MPE by matching names will not carry this value
        /// across, since the other class spells it differently.
        /// </summary>
        public decimal ValorCuotaIxdedor { get; set; }
        /// <summary>
        /// FechaRedencion is the only non-nullable date in this class and reads DateTime.MinValue
        /// when never assigned.
        /// </summary>
        public DateTime FechaRedencion { get; set; }
        public decimal TasaInteres { get; set; }
        public decimal ValorFechaRedencion { get; set; }

        public DateTime? FechaPago { get; set; }
        /// <summary>
        /// IpcpUtilizado is typed as a nullable date, not as a number.
        /// </summary>
        public DateTime? IpcpUtilizado { get; set; }
        public decimal ValorAFechaPago { get; set; }
        public decimal SalarioBase { get; set; }
        public DateTime? FechaSalarioBase { get; set; }
        public DateTime? FechaCorteSalario { get; set; }

        public DateTime? FechaReferencia { get; set; }



    }
}
