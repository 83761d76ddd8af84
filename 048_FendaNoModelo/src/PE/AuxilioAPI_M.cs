namespace FendaNo.Modelo.PE
{
    using System.Collections.Generic;

    /// <summary>
    /// Esta clase modela las propiedades del request en el proceso de auxilios
    /// </summary>
    public class PrestacionAuxilioApiRequest
    {
        /// <summary>
        /// AuxilioApiMetodo is a number that names the operation. None of the nested requests has
        /// an initializer, so each one is null unless the caller sets it.
        /// </summary>
        public decimal AuxilioApiMetodo { get; set; }
        public GuardarDocumentoCriterioAuxRequest GuardarDocumentoCriterioAuxRequest { get; set; }
        public CargarDocumentosAuxilioRequest CargarDocumentosAuxilioRequest { get; set; }
        public GestionarSolicitudYLiquidacionAuxRequest GestionarSolicitudYLiquidacionAuxRequest { get; set; }        
        public BuscarDocumentoAuxRequest BuscarDocumentoAuxRequest { get; set; }        
        public GestionarActoAdministrativoAuxRequest GestionarActoAdministrativoAuxRequest { get; set; }
        public SeleccionarAuxilioActoRequest SeleccionarAuxilioActoRequest { get; set; }        
        public CargarObservacionesAuxRequest CargarObservacionesAuxRequest { get; set; }        
        public InsertarObservacionesAuxRequest InsertarObservacionesAuxRequest { get; set; }
        public CargarFiltroRepartoRequest CargarFiltroRepartoRequest { get; set; }
        public ActualizarUsuarioAsignadoAuxilioRequest ActualizarUsuarioAsignadoAuxilioRequest { get; set; }
        public ObtenerNotificacionActoAuxRequest ObtenerNotificacionActoAuxRequest { get; set; }        
        public CargarObservacionPEAuxRequest CargarObservacionPEAuxRequest { get; set; }        
        public InsertarObservacionPEAuxRequest InsertarObservacionPEAuxRequest { get; set; }        
        public CargarPrestacionReconocidaRequest CargarPrestacionReconocidaRequest { get; set; }
        public SeleccionarAuxilioRecursoRequest SeleccionarAuxilioRecursoRequest { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades del response en el proceso de auxilios
    /// </summary>
    public class PrestacionAuxilioApiResponse
    {
        /// <summary>
        /// Resultado is text. Saving a criterion, managing the request or the act, and inserting
        /// observations have no response property here, so Resultado is their only outcome field.
        /// </summary>
        public string Resultado { get; set; }
        /// <summary>
        /// Unlike the request, every nested response starts as an empty instance, so callers can
        /// reach its Lista or Modelo without checking the wrapper for null. That inner Lista or
        /// Modelo is still null until it is set.
        /// </summary>
        public CargarDocumentosAuxilioResponse CargarDocumentosAuxilioResponse { get; set; } = new CargarDocumentosAuxilioResponse();
        public BuscarDocumentoAuxResponse BuscarDocumentoAuxResponse { get; set; } = new BuscarDocumentoAuxResponse();
        public SeleccionarAuxilioActoResponse SeleccionarAuxilioActoResponse { get; set; } = new SeleccionarAuxilioActoResponse();
        public CargarObservacionesAuxResponse CargarObservacionesAuxResponse { get; set; } = new CargarObservacionesAuxResponse();
        public CargarFiltroRepartoResponse CargarFiltroRepartoResponse { get; set; } = new CargarFiltroRepartoResponse();
        public ActualizarUsuarioAsignadoAuxilioResponse ActualizarUsuarioAsignadoAuxilioResponse { get; set; } = new ActualizarUsuarioAsignadoAuxilioResponse();
        public ObtenerNotificacionActoAuxResponse ObtenerNotificacionActoAuxResponse { get; set; } = new ObtenerNotificacionActoAuxResponse();
        public CargarObservacionPEAuxResponse CargarObservacionPEAuxResponse { get; set; } = new CargarObservacionPEAuxResponse();        
        public CargarPrestacionReconocidaResponse CargarPrestacionReconocidaResponse { get; set; } = new CargarPrestacionReconocidaResponse();
        public SeleccionarAuxilioRecursoResponse SeleccionarAuxilioRecursoResponse { get; set; } = new SeleccionarAuxilioRecursoResponse();
    }

    /// <summary>
    /// Esta clase modela las propiedades del request para guardar el criterio de un documento de Auxilio.
    /// </summary>
    public class GuardarDocumentoCriterioAuxRequest
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public decimal CodCriterio { get; set; }
        /// <summary>
        /// Fase is the same plain decimal that CargarDocumentosAuxilioRequest takes. No range check
        /// is made on it here.
        /// </summary>
        public decimal Fase { get; set; }
        /// <summary>
        /// Cumple is a string flag, not a bool.
        /// </summary>
        public string Cumple { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades del request para documentos de Auxilio.
    /// </summary>
    public class CargarDocumentosAuxilioRequest
    {
        public decimal CodPrestacion { get; set; }
        public decimal Fase { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades del response para documentos de Auxilio.
    /// </summary>
    public class CargarDocumentosAuxilioResponse
    {
        /// <summary>
        /// Lista has no initializer, so it is null until it is assigned. The same holds for every
        /// list and Modelo in these responses.
        /// </summary>
        public List<AuxilioDocumento> Lista { get; set; }
    }    

    /// <summary>
    /// Esta clase modela las propiedades del request para gestionar la solicitud y liquidación PE Auxilio.
    /// </summary>
    public class GestionarSolicitudYLiquidacionAuxRequest
    {
        public decimal CodPrestacion { get; set; }
        public string Obs { get; set; }
        /// <summary>
        /// EstadoPaso is a decimal step state. GestionarActoAdministrativoAuxRequest has the same
        /// three fields.
        /// </summary>
        public decimal EstadoPaso { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades del request para buscar Auxilios DocAuxilio.
    /// </summary>
    public class BuscarDocumentoAuxRequest
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades del response para buscar Documento PE Auxilio.
    /// </summary>
    public class BuscarDocumentoAuxResponse
    {
        public PrestacionDocAuxilio_MPE Modelo { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades del request para Acto Administrativo PE Auxilio.
    /// </summary>
    public class GestionarActoAdministrativoAuxRequest
    {
        public decimal CodPrestacion { get; set; }
        public string Obs { get; set; }
        public decimal EstadoPaso { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades del request para buscar AuxilioActo.
    /// </summary>
    public class SeleccionarAuxilioActoRequest
    {
        /// <summary>
        /// Selects a single act by its own key, not by CodPrestacion.
        /// </summary>
        public decimal CodAuxilioActo { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades del response para buscar AuxilioActo.
    /// </summary>
    public class SeleccionarAuxilioActoResponse
    {
        public AuxilioActo_MPE Modelo { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades del request para cargar las Observaciones por documento del Auxilio.
    /// </summary>
    public class CargarObservacionesAuxRequest
    {
        /// <summary>
        /// CodPrestacion and CodTipoDocumento together select the document, which is the same pair
        /// BuscarDocumentoAuxRequest uses.
        /// </summary>
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades del response para cargar las Observaciones por documento del Auxilio.
    /// </summary>
    public class CargarObservacionesAuxResponse
    {
        public AuxilioDocumentoObservacion Modelo { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades del request para el objeto observacion del documento.
    /// </summary>
    public class InsertarObservacionesAuxRequest
    {
        public ObservacionDocumento ObservacionDocumento { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades del request para acutalizar usuario asignado.
    /// </summary>
    public class ActualizarUsuarioAsignadoAuxilioRequest
    {
        /// <summary>
        /// Several benefits are assigned to one UsuarioAsignado in a single request. The list has
        /// no initializer, so it is null unless it is set.
        /// </summary>
        public List<decimal> CodPrestacionLista { get; set; }
        public string UsuarioAsignado { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades del response para acutalizar usuario asignado.
    /// </summary>
    public class ActualizarUsuarioAsignadoAuxilioResponse
    {
        public List<decimal> ValorLista { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades del request para obtener notificacion acto de auxilio.
    /// </summary>
    public class ObtenerNotificacionActoAuxRequest
    {
        /// <summary>
        /// The act is identified by the pair CodPrestacion and CodActo, the same pair that keys
        /// ActoNotif_M.
        /// </summary>
        public decimal CodPrestacion { get; set; }
        public decimal CodActo { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades del response para obtenre notificacion acto de Auxilio.
    /// </summary>
    public class ObtenerNotificacionActoAuxResponse
    {
        public ActoNotifAuxilio_MPE Modelo { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades del request para cargar las Observaciones de la PE auxilio.
    /// </summary>
    public class CargarObservacionPEAuxRequest
    {
        /// <summary>
        /// Loads the observations of the whole benefit, while CargarObservacionesAuxRequest also
        /// narrows them by document type.
        /// </summary>
        public decimal CodPrestacion { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades del response las Observaciones de la PE auxilio.
    /// </summary>
    public class CargarObservacionPEAuxResponse
    {
        public List<ObservacionPE> Lista { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades del request para el objeto observacion de la PE.
    /// </summary>
    public class InsertarObservacionPEAuxRequest
    {
        public ObservacionPE ObservacionPE { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades del request para cargar PrestacionReconocidaXAuxilio.
    /// </summary>
    public class CargarPrestacionReconocidaRequest
    {
        public decimal CodPrestacion { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades del response para cargar PrestacionReconocidaXAuxilio
    /// </summary>
    public class CargarPrestacionReconocidaResponse
    {
        public PrestacionReconocidaXAuxilio Modelo { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades del request para cargar el filtro de reparto.
    /// </summary>
    public class CargarFiltroRepartoRequest
    {
        public PEFiltroReparto Filtro { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades del response para cargar el filtro de reparto.
    /// </summary>
    public class CargarFiltroRepartoResponse
    {
        public List<PEFiltroRepartoItem> Lista { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades del request 
    /// </summary>
    public class SeleccionarAuxilioRecursoRequest
    {
        /// <summary>
        /// CodRecurso alone identifies the record; no CodPrestacion is sent.
        /// </summary>
        public decimal CodRecurso { get; set; }
    }

    /// <summary>
    /// Esta clase modela las propiedades del response 
    /// </summary>
    public class SeleccionarAuxilioRecursoResponse
    {
        public AuxilioRecurso_MPE Modelo { get; set; }
    }
}
