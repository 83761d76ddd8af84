/*
 * Holds one record whose FECHAINI and FECHAFIN are nullable, unlike its required numeric fields.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class VacacionesInterrumpidasDet_MCL
    {
        public decimal NUMVINCULACION { get; set; }
        public decimal PROCESOINTERRUPCION { get; set; }
        public decimal PERIODO { get; set; }
        public DateTime? FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        /// <summary>
        /// DIAS is a decimal, so it can hold fractional days.
        /// </summary>
        public decimal DIAS { get; set; }
        public decimal PROCESOREF { get; set; }
    }
}
