/*
 * One log entry of a certification process step, with its creation date and user, the step, its
 * state and the certification state.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class LogProcesoCertificacion_M
    {
        public decimal CodProceso { get; set; }

        public decimal CodCertificado { get; set; }

        public DateTime? FechaCrea { get; set; }

        public string UsuarioCrea { get; set; }

        public decimal CodProcesoPaso { get; set; }

        public string ProcesoPaso { get; set; }

        public decimal CodEstadoPaso { get; set; }

        public string EstadoPaso { get; set; }

        public decimal CodEstadoCertificacion { get; set; }

        public string EstadoCertificacion { get; set; }
    }
}
