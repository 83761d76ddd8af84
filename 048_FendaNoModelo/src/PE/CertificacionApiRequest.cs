/*
 * Carries one request to a certification API: a decimal method selector plus three payloads, one
 * holding a filter model, one a certification code for a detail lookup, and one a certification
 * and document type pair.
 */
using Microsoft.AspNetCore.Http;

namespace FendaNo.Modelo.PE
{
    public class CertificacionApiRequest
    {
        /// <summary>
        /// Starts at 0, while the three payload properties start null, so only the payloads the
        /// caller fills are present.
        /// </summary>
        public decimal CertificacionApiMetodo { get; set; } = 0;
        public FiltroRequest FiltroRequest { get; set; }
        public DetalleRequest DetalleRequest { get; set; }
        public SeleccionarDocumentoCertificacionRequest SeleccionarDocumentoCertificacionRequest { get; set; }
    }

    public class FiltroRequest
    {
        public CertificacionFiltroViewModel Modelo { get; set; }
    }

    public class DetalleRequest
    {
        public decimal CodCertificacion { get; set; }
    }

    public class SeleccionarDocumentoCertificacionRequest
    {
        public decimal CodCertificacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
    }
}
