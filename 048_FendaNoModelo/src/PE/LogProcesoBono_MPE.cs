/*
 * Log row with a required date and user, then three code and text pairs for PROCESOPASOBONO,
 * ESTADOPASO and ESTADOPRESTACIONBONO. It has the same shape as the other LogProceso rows under
 * different names.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class LogProcesoBono_MPE
    {
        public decimal CODPROCESOPRESTACIONBONO { get; set; }
        public decimal CODPRESTACION { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
        public decimal CODPROCESOPASOBONO { get; set; }
        public string PROCESOPASOBONO { get; set; }
        public decimal CODESTADOPASO { get; set; }
        public string ESTADOPASO { get; set; }
        public decimal CODESTADOPRESTACIONBONO { get; set; }
        public string ESTADOPRESTACIONBONO { get; set; }
    }
}
