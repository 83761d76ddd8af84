/*
 * Log row with a required date and user and three code and text pairs for PROCESOPASOTRASLADO,
 * ESTADOPASO and ESTADOPRESTACIONTRASLADO. It carries no in-memory members.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class LogProcesoTraslado_MPE
    {
        public decimal CODPROCESOPRESTACIONTRASLADO { get; set; }
        public decimal CODPRESTACION { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
        public decimal CODPROCESOPASOTRASLADO { get; set; }
        public string PROCESOPASOTRASLADO { get; set; }
        public decimal CODESTADOPASO { get; set; }
        public string ESTADOPASO { get; set; }
        public decimal CODESTADOPRESTACIONTRASLADO { get; set; }
        public string ESTADOPRESTACIONTRASLADO { get; set; }
    }
}
