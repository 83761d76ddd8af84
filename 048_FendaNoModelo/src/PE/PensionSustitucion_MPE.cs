/*
 * Has the same leading members as PensionMesada_MPE. It ends with the resolution number and date
 * and a free-text ORIGEN, in place of the identifier and status dates.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class PensionSustitucion_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public Nullable<decimal> NUMVINCULACION { get; set; }
        public decimal CODVINCULACIONTIPO { get; set; }
        public string VINCULACIONTIPO { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public string TIPOPRESTACION { get; set; }
        public string NUMERORESOLUCION { get; set; }
        public Nullable<DateTime> FECHARESOLUCION { get; set; }
        public string ORIGEN { get; set; }
    }
}
