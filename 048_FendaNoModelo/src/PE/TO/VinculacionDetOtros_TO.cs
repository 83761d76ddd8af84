/*
 * A detail row keyed by NUMVINCULACION and VINCULACIONDET, with an optional start date, a numeric
 * TIPOREG and a text CODCARGO.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class VinculacionDetOtros_TO
    {
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public DateTime? FECHAINI { get; set; }
        public decimal TIPOREG { get; set; }
        public string CODCARGO { get; set; }
    }
}
