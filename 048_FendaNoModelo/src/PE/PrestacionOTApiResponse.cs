/*
 * Wraps every OT API reply in one envelope. Resultado is a plain string left null, while each
 * operation response is created by its initializer. Handlers can therefore write into, for
 * example, CargarDocumentosOTResponse.Lista without first creating the wrapper. The payloads
 * nested inside those wrappers still start null.
 */
using FendaNo.Comun;

namespace FendaNo.Modelo.PE
{
    public class PrestacionOTApiResponse
    {
        public string Resultado { get; set; }
        public CargarDocumentosOTResponse CargarDocumentosOTResponse { get; set; } = new CargarDocumentosOTResponse();
        public BuscarDocumentoOTResponse BuscarDocumentoResponse { get; set; } = new BuscarDocumentoOTResponse();
        public SeleccionarOTActoResponse SeleccionarOTActoResponse {get;set;} = new SeleccionarOTActoResponse();
        public CargarFiltroRepartoOTResponse CargarFiltroRepartoOTResponse { get; set; } = new CargarFiltroRepartoOTResponse();
        public ActualizarUsuarioAsignadoOTResponse ActualizarUsuarioAsignadoOTResponse { get; set; } = new ActualizarUsuarioAsignadoOTResponse();
        public ObtenerNotificacionActoOTResponse ObtenerNotificacionActoResponse { get; set; } = new ObtenerNotificacionActoOTResponse();
    }
}
