/*
 * Log row keyed by CODPROCESO and CODCONCILIACION, with a required date, a user and code and text
 * pairs for the step, the step state and ESTADO.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class LogProcesoConciliacion_MPE
    {
        public decimal CODPROCESO { get; set; }
        public decimal CODCONCILIACION { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
        public decimal CODPROCESOPASO { get; set; }
        public string PROCESOPASO { get; set; }
        public decimal CODESTADOPASO { get; set; }
        public string ESTADOPASO { get; set; }
        public decimal CODESTADOPASOCONCILIACION { get; set; }
        public string ESTADO { get; set; }
    }
}
