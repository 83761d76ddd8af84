/*
 * Log row with a required date and user and three code and text pairs. Its members match
 * LogProcesoAuxilio_MPE except for FECHA and USUARIO naming and the missing in-memory members.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class LogProcesoOT_MPE
    {
        public decimal CODPROCESOPRESTACION { get; set; }
        public decimal CODPRESTACION { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
        public decimal CODPROCESOPASO { get; set; }
        public string PROCESOPASO { get; set; }
        public decimal CODESTADOPASO { get; set; }
        public string ESTADOPASO { get; set; }
        public decimal CODESTADOPRESTACION { get; set; }
        public string ESTADOPRESTACION { get; set; }
    }
}
