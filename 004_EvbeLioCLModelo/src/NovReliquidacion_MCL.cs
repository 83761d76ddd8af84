/*
 * Holds one record with a required FECHAINI to FECHAFIN span, with FECHALIQUIDACION and ORIGEN
 * left nullable.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class NovReliquidacion_MCL
    {
        public decimal NUMVINCULACION { get; set; }

        public decimal SECUENCIANOVRELIQUIDACION { get; set; }

        public DateTime FECHAINI { get; set; }

        public DateTime FECHAFIN { get; set; }

        /// <summary>
        /// A null here stays distinct from DateTime.MinValue.
        /// </summary>
        public DateTime? FECHALIQUIDACION { get; set; }

        public decimal? CODACTOADMINISTRATIVO { get; set; }

        public DateTime? ACTOADMINISTRATIVOFECHA { get; set; }

        public string ACTOADMINISTRATIVONUMERO { get; set; }

        public string ESTADO { get; set; }

        public decimal? ORIGEN { get; set; }
    }
}
