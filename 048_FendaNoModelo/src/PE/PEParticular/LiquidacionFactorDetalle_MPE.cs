/*
 * Holds one valued line for a factor and employee over a date range within a
 * CODPRESTACIONECONOMICA, numbered by CONSECUTIVO.
 */
using System;

namespace FendaNo.Modelo.PE.PEParticular
{
    public class LiquidacionFactorDetalle_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }

        public string CODFACTOR { get; set; }

        public decimal CODEMPLEADO { get; set; }

        public DateTime FECHAINI { get; set; }

        public DateTime FECHAFIN { get; set; }

        public decimal VALOR { get; set; }

        public decimal CONSECUTIVO { get; set; }

        /// <summary>
        /// Nullable, so the line can carry no CODNOVPERIODICA link. Nothing here checks that
        /// FECHAINI comes before FECHAFIN.
        /// </summary>
        public decimal? CODNOVPERIODICA { get; set; }
    }
}
