/*
 * Holds one detail row with a period, an optional date span and a day count.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class VacacionesAplazadasDet_MCL
    {
        #region atributos
        public decimal NUMVINCULACION { get; set; }
        public decimal PROCESOAPLAZAMIENTO { get; set; }
        public decimal PERIODO { get; set; }
        public Nullable<DateTime> FECHAINI { get; set; }
        public Nullable<DateTime> FECHAFIN { get; set; }
        /// <summary>
        /// A decimal, so fractional day counts are allowed.
        /// </summary>
        public decimal DIAS { get; set; }
        #endregion
    }
}
