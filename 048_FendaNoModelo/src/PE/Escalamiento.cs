/*
 * Defines the data shapes used around an escalamiento: stored rows with upper-case column names, a
 * camel-case model of the core record, view models for creating, editing and filtering, and small
 * requests. A document is identified by the pair CodEscalamiento and CodTipoDocumento, which is
 * all that the consult and delete requests carry. The edit model holds both the display names and
 * the numeric codes of area, sub-area, motive, procedure type and state, so a form can show text
 * and post codes back. Of the two lists here, only the filter model's starts non-null; the edit
 * model's Documentos stays null until assigned.
 */
namespace FendaNo.Modelo.PE
{
    public class EscalamientoAsignacion_MH
    {
        /// <summary>
        /// Pairs the USUARIO and USUARIOASIGNA values with a FECHA for one CODESCALAMIENTO.
        /// </summary>
        public decimal CODESCALAMIENTO { get; set; }
        public string USUARIO { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIOASIGNA { get; set; }
    }

    public class EscalamientoDocumento_MTH
    {
        public decimal CODESCALAMIENTO { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NOMBRE { get; set; }
        public string NOMBREORIGINAL { get; set; }
        public string RUTA { get; set; }
        public string ESVALIDO { get; set; }
    }

    public class Escalamiento_M
    {
        public decimal CodEscalamiento { get; set; }
        /// <summary>
        /// Entidad is text here, whereas Escalamiento_MTH keys the entity by a decimal CODENTIDAD.
        /// </summary>
        public string Entidad { get; set; }
        public decimal CodAreaSolicitud { get; set; }
        public decimal CodAreaEscalado { get; set; }
        public decimal CodSubmoduloEsc { get; set; }
        public decimal CodTipoTramiteEsc { get; set; }
        public decimal CodMotivoEsc { get; set; }
        public decimal CodEstadoEsc { get; set; }
        public string UsuarioAsignado { get; set; }
        public string Observaciones { get; set; }
        public DateTime FechaCreacion { get; set; }
        /// <summary>
        /// FechaRespuesta is the only nullable date, so a record can exist without a response date;
        /// FechaCreacion and FechaModificacion read DateTime.MinValue if never set.
        /// </summary>
        public DateTime? FechaRespuesta { get; set; }
        public DateTime FechaModificacion { get; set; }
    }

    public class EditarEscalamientoViewModel
    {
        public decimal CodEscalamiento { get; set; }
        public string Entidad { get; set; }
        public string AreaSolicitud { get; set; }
        public string AreaEscalado { get; set; }
        public string SubAreaEscalado { get; set; }
        public string MotivoEsc { get; set; }
        public string TipoTramite { get; set; }
        public string TipoEscalamiento { get; set; }
        public string EstadoEsc { get; set; }
        public decimal CodAreaEscalado { get; set; }
        public decimal CodAreaSolicitud { get; set; }
        public decimal CodSubAreaEscalado { get; set; }
        public decimal CodTipoOrigen { get; set; }
        public decimal CodTipoEscalamiento { get; set; }
        public decimal CodEstadoEscalamiento { get; set; }
        public decimal CodTipoTramite { get; set; }
        public decimal CodMotivo { get; set; }
        public string UsuarioRespuesta { get; set; }
        public string UsuarioCreacion { get; set; }
        public string Observaciones { get; set; }
        /// <summary>
        /// NuevasObervaciones is kept apart from Observaciones, so the model can hold the existing
        /// text and the new text at the same time.
        /// </summary>
        public string NuevasObervaciones { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime? FechaRespuesta { get; set; }
        public string Referencias { get; set; }
        /// <summary>
        /// ReferenciaObjeto is typed by the IEscalamientoReferenciable interface, so any
        /// implementing class can sit here next to the Referencias string.
        /// </summary>
        public IEscalamientoReferenciable ReferenciaObjeto { get; set; }
        public string ModeloAjuste { get; set; }
        /// <summary>
        /// ArchivoRespuesta and each entry of Documentos share the EscalamientonDocumento shape;
        /// TieneDocumentos is a separate flag that is set on its own and is not computed from
        /// Documentos.
        /// </summary>
        public EscalamientonDocumento ArchivoRespuesta { get; set; }
        public List<EscalamientonDocumento> Documentos { get; set; }
        public bool EsEntidadApi { get; set; }
        public decimal CodEntidad { get; set; }
        public string EntidadCreacion { get; set; }
        public bool EsGestion { get; set; }
        public bool TieneDocumentos { get; set; }
    }

    /// <summary>
    /// Creation input: unlike the edit model, it has no escalamiento code, state, users or dates.
    /// </summary>
    public class NuevoEscalamientoViewModel
    {
        public string Entidad { get; set; }
        public decimal CodAreaSolicitud { get; set; }
        public decimal CodAreaEscalado { get; set; }
        public decimal CodSubAreaEsc { get; set; }
        public decimal CodMotivoEsc { get; set; }
        public decimal CodTipoOrigen { get; set; }
        public decimal CodTipoEscalamiento { get; set; }
        public string Observaciones { get; set; }
        public string Referencias { get; set; }
    }

    public class FiltroEscalamientoViewModel
    {
        public string TipoConsulta { get; set; }
        /// <summary>
        /// Every criterion except TipoConsulta, Usuario and EntidadConsulta is a nullable decimal,
        /// so each can be left unset; Lista starts empty and holds FiltroItemEsc rows.
        /// </summary>
        public decimal? CodEstado { get; set; }
        public decimal? CodEscalamiento { get; set; }
        public decimal? CodAreaSolicitud { get; set; }
        public decimal? CodSubAreaSolicitud { get; set; }
        public decimal? CodMotivo { get; set; }
        public string Usuario { get; set; }
        public decimal? CodEntidadActual { get; set; }
        public string EntidadConsulta { get; set; }
        public List<FiltroItemEsc> Lista { get; set; } = new List<FiltroItemEsc>();
    }

    public class FiltroItemEsc
    {
        public decimal CodEscalamiento { get; set; }
        public string Entidad { get; set; }
        public string AreaSolicitud { get; set; }
        public string AreaEscalado { get; set; }
        public string SubAreaEscalado { get; set; }
        public string TipoTramite { get; set; }
        public string MotivoEsc { get; set; }
        public string Estado { get; set; }
        public string TipoOrigen { get; set; }
        public string Observaciones { get; set; }
        public string UsuarioCreacion { get; set; }
        public string UsuarioRespuesta { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime? FechaRespuesta { get; set; }

        // Referencias
        public string Referencia { get; set; }
        public string EntidadCreacion { get; set; }
    }

    public class EscalamientonDocumento
    {
        public decimal CodEscalamiento { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string TipoDocumento { get; set; }
        /// <summary>
        /// EsObligatorio and EsValido are string markers, while Existe is a decimal rather than a
        /// bool.
        /// </summary>
        public string EsObligatorio { get; set; }
        public string NombreOriginal { get; set; }
        public string Ruta { get; set; }
        public string EsValido { get; set; }
        public decimal Existe { get; set; }
        public string Observaciones { get; set; }
    }

    public class EscalamientoDocConsulta_M
    {
        /// <summary>
        /// The consult and delete requests have the same two members: the key of one document
        /// within one escalamiento.
        /// </summary>
        public decimal CodEscalamiento { get; set; }
        public decimal CodTipoDocumento { get; set; }
    }

    public class EscalamientoDocEliminar_M
    {
        public decimal CodEscalamiento { get; set; }
        public decimal CodTipoDocumento { get; set; }
    }

    public class EscalamientoValidarUsuarioRequest
    {
        public decimal CodEscalamiento { get; set; }
        public string Usuario { get; set; }
    }
}
