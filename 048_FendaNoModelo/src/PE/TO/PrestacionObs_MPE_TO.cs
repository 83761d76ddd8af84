/*
 * One observation on a prestacion with its author, a non-nullable FECHA that defaults to
 * DateTime.MinValue, and a MOSTRARAEMPLEADO string marker.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
   public class PrestacionObs_MPE_TO
    {
        public decimal CODPRESTACIONOBS { get; set; }
        public decimal CODPRESTACION { get; set; }
        public string OBSERVACION { get; set; }
        public string USUARIO { get; set; }        
        public DateTime FECHA { get; set; }
        public string MOSTRARAEMPLEADO { get; set; }
    }
}
