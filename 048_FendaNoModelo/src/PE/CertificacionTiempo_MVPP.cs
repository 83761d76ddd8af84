/*
 * One row pairing a certification state on a date with an optional time state; the time fields are
 * nullable so a row can lack them.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class CertificacionTiempo_MVPP
    {
        public decimal CODCERTIFICACION { get; set; }
        public DateTime FECHAESTADO { get; set; }
        public decimal CODESTADOCERTIFICACION { get; set; }
        public string ESTADOCERTIFICACION { get; set; }
        public decimal? CODESTADOTIEMPO { get; set; }
        public DateTime? FECHATIEMPOXESTADO { get; set; }
        public string ESTADOTIEMPO { get; set; }
    }
}
