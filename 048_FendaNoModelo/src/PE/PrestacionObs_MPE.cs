/*
 * Holds one observation tied to a prestación through CODPRESTACION, with author, timestamp and a
 * string visibility flag.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class PrestacionObs_MPE
    {
        public decimal CODPRESTACIONOBS { get; set; }
        public decimal CODPRESTACION { get; set; }
        public string OBSERVACION { get; set; }
        public string USUARIO { get; set; }
        public DateTime FECHA { get; set; }
        public string MOSTRARAEMPLEADO { get; set; }
    }
}
