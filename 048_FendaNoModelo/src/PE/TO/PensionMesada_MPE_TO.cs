/*
 * Holds for one CODPRESTACION an optional NUMVINCULACION, vinculación and prestación type codes
 * with their texts, resolution number and date, an IDENTIFICADOR, and optional status and
 * effectiveness dates.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class PensionMesada_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal? NUMVINCULACION { get; set; }
        public decimal CODVINCULACIONTIPO { get; set; }
        public string VINCULACIONTIPO { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public string TIPOPRESTACION { get; set; }
        public string NUMERORESOLUCION { get; set; }
        public DateTime? FECHARESOLUCION { get; set; }
        public decimal? IDENTIFICADOR { get; set; }
        public DateTime? FECHASTATUS { get; set; }
        public DateTime? FECHAEFECTIVIDAD { get; set; }
    }
}
