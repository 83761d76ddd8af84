/*
 * A dated span with its BASICO and an optional BASICOENCARGO; both dates are required.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class LiqVinculacionDet_TO
    {
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        public decimal BASICO { get; set; }
        public decimal? BASICOENCARGO { get; set; }
    }
}
