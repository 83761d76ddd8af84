/*
 * Carries the vinculación and prestación types for one prestación, with the resolution number and
 * dates. NUMVINCULACION, IDENTIFICADOR and all three dates are nullable, while the type codes
 * default to 0.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class PensionMesada_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public Nullable<decimal> NUMVINCULACION { get; set; }
        public decimal CODVINCULACIONTIPO { get; set; }
        public string VINCULACIONTIPO { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public string TIPOPRESTACION { get; set; }
        public string NUMERORESOLUCION { get; set; }
        public Nullable<DateTime> FECHARESOLUCION { get; set; }
        public Nullable<decimal> IDENTIFICADOR { get; set; }
        public Nullable<DateTime> FECHASTATUS { get; set; }
        public Nullable<DateTime> FECHAEFECTIVIDAD { get; set; }

    }
}
