/*
 * Has the same shape as LiqVinculacionDet_TO but is a separate type, so neither converts to the
 * other implicitly.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class LiqVinculacionPreDet_TO
    {
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        public decimal BASICO { get; set; }
        public decimal? BASICOENCARGO { get; set; }
    }
}
