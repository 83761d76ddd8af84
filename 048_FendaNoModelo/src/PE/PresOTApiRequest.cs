
/*
 * Wraps every OT API call in one envelope. PresOTApiMetodo holds a numeric selector and each other
 * property holds the payload of one operation. All payloads are reference types left null by
 * default. Nothing in the class ties a selector value to a payload, so a caller sets the selector
 * and fills only the matching property.
 */
namespace FendaNo.Modelo.PE
{
    public class PresOTApiRequest
    {
        public decimal PresOTApiMetodo {get;set;}
        public GuardarDocumentoOTCriterioRequest GuardarDocumentoOTCriterioRequest { get; set; }
        public CargarDocumentosOTRequest CargarDocumentosOTRequest { get; set; }
        public GestionarSolicitudYLiquidacionOTRequest GestionarSolicitudYLiquidacionOTRequest { get; set; }
        public BuscarDocumentoRequest BuscarDocumentoRequest { get; set; }
        public GestionarActoAdministrativoOTRequest GestionarActoAdministrativoOTRequest { get;set;}
        public SeleccionarOTActoRequest SeleccionarOTActoRequest { get; set; }
        public CargarFiltroRepartoOTRequest CargarFiltroRepartoOTRequest { get; set; }
        public ActualizarUsuarioAsignadoOTRequest ActualizarUsuarioAsignadoOTRequest { get; set; }
        public ObtenerNotificacionActoOTRequest ObtenerNotificacionActoOTRequest { get; set; }
    }
}
