/*
 * Holds one record with a required FECHAINI, a nullable FECHAFIN, numeric PERIODO, DIAS and
 * ACUMULADODIASL, and string DIASTIPO, ESTADO and CODNOMINA.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class VacacionesDerecho_MCL
    {
        public decimal NUMVINCULACION { get; set; }
        public decimal PERIODO { get; set; }
        public decimal CODVACACIONESMETODO { get; set; }
        /// <summary>
        /// DIAS is decimal, so it can hold fractional day counts.
        /// </summary>
        public decimal DIAS { get; set; }
        public string DIASTIPO { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public string ESTADO { get; set; }
        public decimal ACUMULADODIASL { get; set; }
        public string CODNOMINA { get; set; }
    }
}
