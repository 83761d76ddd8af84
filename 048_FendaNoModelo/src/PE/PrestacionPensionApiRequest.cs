/*
 * Defines the data contracts for a pension-case API. PrestacionPensionApiRequest is one envelope
 * that carries a numeric PensionApiMetodo plus one slot per operation request.
 * PrestacionPensionApiResponse carries a text Resultado plus one slot per typed result. Nothing
 * here links a PensionApiMetodo value to a slot, so the sender and the handler must agree on that
 * pairing. Request slots start as null, while every response slot is created up front, so a new
 * response holds empty objects rather than nulls. PrestacionPensionGalbedex_VPE and
 * UsuarioAsignaVM are flat rows with no behaviour.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    #region $BASE
    public class UsuarioAsignaVM
    {
        public string Usuario { get; set; }
    }
    /// <summary>
    /// Flat case row. The non-nullable codes, such as CODPRESTACION, CODEMPLEADO, CODTIPOPENSION
    /// and CODTIPODOCUMENTO, read as 0 when never set. Nullable ones such as CODENTIDAD stay null,
    /// so only those can tell a missing value from a real 0.
    /// </summary>
    public class PrestacionPensionGalbedex_VPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string EMPLEADO { get; set; }
        public decimal CODSOLICITANTE { get; set; }
        public string SOLICITANTE { get; set; }
        public string TIPOSOLICITANTE { get; set; }
        public string TIPOPENSION { get; set; }
        public string SUBTIPOPENSION { get; set; }
        public string TIPOTRAMITEPENSION { get; set; }
        public decimal CODESTADOPRESTACIONPENSION { get; set; }
        public DateTime? FECHASOLICITUD { get; set; }
        public string ESTADO { get; set; }
        public decimal CODTIPOTRAMITEPENSION { get; set; }
        public string CODCONEXION { get; set; }
        public string TERMINOS { get; set; }
        public DateTime? FECHARADICADO { get; set; }
        public string NUMERORADICADO { get; set; }
        public string USUARIO { get; set; }
        public decimal? ORDENFOMAG { get; set; }
        public decimal? CODENTIDAD { get; set; }
        public string ENTIDAD { get; set; }
        public decimal? ORDENTUTELA { get; set; }
        public string ESTADONOTIFICACION { get; set; }
        public string ACTOFLUJO { get; set; }
        /// <summary>
        /// Nullable here but a plain decimal in PrestacionPension_MPE, so copying a null from this
        /// row into that type needs an explicit fallback value.
        /// </summary>
        public decimal? CODTIPOSOLICITANTE { get; set; }
        public decimal CODTIPOPENSION { get; set; }
        public string CONSULTA_RNEC { get; set; }
        public decimal? CODESTADODOC_RNEC { get; set; }
        public DateTime? FECHA_RNEC { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
    }
    #endregion $BASE
    #region $ApiRequest

    public class PrestacionPensionApiRequest
    {
        /// <summary>
        /// Operation selector, typed as decimal like the codes. No enum or mapping in these types
        /// limits which values are valid.
        /// </summary>
        public decimal PensionApiMetodo { get; set; }
        /// <summary>
        /// Every slot not explicitly set stays null. The envelope does not stop several slots from
        /// being filled at once.
        /// </summary>
        public GuardarDocumentoCriterioRequest GuardarDocumentoCriterioRequest { get; set; }
        public CargarDocumentosPensionRequest CargarDocumentosPensionRequest { get; set; }
        public GestionarSolicitudYLiquidacionRequest GestionarSolicitudYLiquidacionRequest { get; set; }
        public BuscarDocumentoRequest BuscarDocumentoRequest { get; set; }
        public GestionarActoAdministrativoRequest GestionarActoAdministrativoRequest { get; set; }
        public SeleccionarPensionActoRequest SeleccionarPensionActoRequest { get; set; }
        public CargarObservacionesRequest CargarObservacionesRequest { get; set; }
        public InsertarObservacionesRequest InsertarObservacionesRequest { get; set; }
        public ObtenerModeloHistoriaSalConsolidadaRequest ObtenerModeloHistoriaSalConsolidadaRequest { get; set; }
        public CargarFiltroRepartoPensionRequest CargarFiltroRepartoPensionRequest { get; set; }
        public ActualizarUsuarioAsignadoPensionRequest ActualizarUsuarioAsignadoPensionRequest { get; set; }
        public ObtenerNotificacionActoRequest ObtenerNotificacionActoRequest { get; set; }
        public CargarObservacionPERequest CargarObservacionPERequest { get; set; }
        public InsertarObservacionPERequest InsertarObservacionPERequest { get; set; }

    }

    public class PrestacionPensionApiResponse
    {
        public string Resultado { get; set; }
        /// <summary>
        /// Initialised inline, so each slot is a non-null object on a fresh response. The Lista or
        /// Modelo inside it is still null until filled. Request types with no match here, such as
        /// GuardarDocumentoCriterioRequest or InsertarObservacionPERequest, have no typed result
        /// slot, which leaves Resultado as the only field for them.
        /// </summary>
        public CargarDocumentosPensionResponse CargarDocumentosPensionResponse { get; set; } = new CargarDocumentosPensionResponse();
        public BuscarDocumentoResponse BuscarDocumentoResponse { get; set; } = new BuscarDocumentoResponse();
        public SeleccionarPensionActoResponse SeleccionarPensionActoResponse { get; set; } = new SeleccionarPensionActoResponse();
        public CargarObservacionesResponse CargarObservacionesResponse { get; set; } = new CargarObservacionesResponse();
        public ObtenerModeloHistoriaSalConsolidadaResponse ObtenerModeloHistoriaSalConsolidadaResponse { get; set; } = new ObtenerModeloHistoriaSalConsolidadaResponse();
        public CargarFiltroRepartoPensionResponse CargarFiltroRepartoPensionResponse { get; set; } = new CargarFiltroRepartoPensionResponse();
        public ActualizarUsuarioAsignadoPensionResponse ActualizarUsuarioAsignadoPensionResponse { get; set; } = new ActualizarUsuarioAsignadoPensionResponse();
        public ObtenerNotificacionActoResponse ObtenerNotificacionActoResponse { get; set; } = new ObtenerNotificacionActoResponse();
        public CargarObservacionPEResponse CargarObservacionPEResponse { get; set; } = new CargarObservacionPEResponse();


    }

    public class GuardarDocumentoCriterioRequest
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public decimal CODCRITERIODOCUMENTO { get; set; }
        /// <summary>
        /// CUMPLE is text rather than bool, so its accepted values are set by whatever fills it,
        /// not by this type.
        /// </summary>
        public string CUMPLE { get; set; }
        public decimal FASE { get; set; }
    }

    public class CargarDocumentosPensionRequest
    {
        public decimal CodPrestacion { get; set; }
        /// <summary>
        /// Nullable, unlike CodPrestacion. Leaving out the pension type gives null, while leaving
        /// out the case code gives 0.
        /// </summary>
        public decimal? CodTipoPension { get; set; }
    }

    public class CargarDocumentosPensionResponse
    {
        public List<PrestacionDocumentoPension> Lista { get; set; }
    }
    /// <summary>
    /// Same three fields as GestionarActoAdministrativoRequest, but a separate type, so one cannot
    /// be passed where the other is expected without copying.
    /// </summary>
    public class GestionarSolicitudYLiquidacionRequest
    {
        public decimal CodPrestacion { get; set; }
        public string Obs { get; set; }
        public decimal EstadoPaso { get; set; }

    }


    public class BuscarDocumentoRequest
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
    }
    public class BuscarDocumentoResponse
    {
        public PrestacionDocPension_MPE Modelo { get; set; }
    }

    public class GestionarActoAdministrativoRequest
    {
        public decimal CodPrestacion { get; set; }
        public string Obs { get; set; }
        public decimal EstadoPaso { get; set; }
    }


    public class SeleccionarPensionActoRequest
    {
        public decimal CodPensionActo { get; set; }
    }

    public class SeleccionarPensionActoResponse
    {
        public PensionActo_MPE Modelo { get; set; }
    }
    public class CargarObservacionesRequest
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }

    }

    public class CargarObservacionesResponse
    {
        public PensionDocumentoObservacion Modelo { get; set; }
    }

    public class InsertarObservacionesRequest
    {
        public ObservacionDocumento ObservacionDocumento { get; set; }
    }
    public class ObtenerModeloHistoriaSalConsolidadaRequest
    {
        public decimal CodPrestacion { get; set; }

    }

    public class ObtenerModeloHistoriaSalConsolidadaResponse
    {
        public HistoriaSalConsolidadaViewModel Modelo { get; set; }
    }

    public class CargarFiltroRepartoPensionRequest
    {
        public PEFiltroReparto PensionRepartoFiltro { get; set; }
    }

    public class CargarFiltroRepartoPensionResponse
    {
        public List<PEFiltroRepartoItem> Lista { get; set; }
    }
    public class ActualizarUsuarioAsignadoPensionRequest
    {
        /// <summary>
        /// Several case codes share one UsuarioAsignado. The OT counterpart takes a single
        /// CodPrestacion instead.
        /// </summary>
        public List<decimal> CodPrestacionLista { get; set; }
        public string UsuarioAsignado { get; set; }
    }

    public class ActualizarUsuarioAsignadoPensionResponse
    {
        /// <summary>
        /// A list of decimals. Nothing in these types ties its length or order to
        /// CodPrestacionLista.
        /// </summary>
        public List<decimal> ValorLista { get; set; }
    }
    public class ObtenerNotificacionActoRequest
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodActo { get; set; }

    }

    public class ObtenerNotificacionActoResponse
    {
        public ActoNotifPension_MPE Modelo { get; set; }

    }

    public class CargarObservacionPERequest
    {
        /// <summary>
        /// The load returns a list of ObservacionPE for one case and InsertarObservacionPERequest
        /// carries a single ObservacionPE, so both directions use the same element type.
        /// </summary>
        public decimal CodPrestacion { get; set; }
    }
    public class CargarObservacionPEResponse
    {
        public List<ObservacionPE> Lista { get; set; }
    }
    public class InsertarObservacionPERequest
    {
        public ObservacionPE ObservacionPE { get; set; }
    }
    #endregion



}
