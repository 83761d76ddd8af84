/*
 * Carries one certification API response: a Resultado string plus one payload per kind of request,
 * holding a result list, a detail model or a selected document model.
 */
using Microsoft.AspNetCore.Http;

namespace FendaNo.Modelo.PE
{
    public class CertificacionApiResponse
    {
        public string Resultado { get; set; }

        /// <summary>
        /// Each payload starts as an empty instance, so readers reach Lista or Modelo without
        /// checking the wrapper for null, though those inner values stay null until assigned.
        /// </summary>
        public FiltroResponse FiltroResponse { get; set; } = new FiltroResponse();
        public DetalleResponse DetalleResponse { get; set; } = new DetalleResponse();
        public SeleccionarDocumentoCertificacionResponse SeleccionarDocumentoCertificacionResponse { get; set; } = new SeleccionarDocumentoCertificacionResponse();
    }

    public class FiltroResponse
    {
        public List<CertificacionFiltroItem> Lista { get; set; }
    }

    public class DetalleResponse
    {
        public DetalleViewModel Modelo { get; set; }
    }

    public class SeleccionarDocumentoCertificacionResponse
    {
        public CertificacionDocumento_M Modelo { get; set; }
    }
}
