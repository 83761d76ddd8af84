/*
 * Describes a frequency with its day count, periods per month and three non-nullable dates.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class Frecuencia_MCL
    {
        public decimal CODFRECUENCIA { get; set; }
        public string FRECUENCIA { get; set; }
        public decimal DIAS { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        /// <summary>
        /// Unset dates read as DateTime.MinValue because none of the three dates is nullable.
        /// </summary>
        public DateTime FECHACORTE { get; set; }
        public decimal NUMPERIODOSMES { get; set; }
        public string ESCALENDARIO { get; set; }
    }
}
