/*
 * View models and list items for escalamiento records. NuevoEscalamientoViewModel_TO carries the
 * codes needed to create one. NuevoEscalamientoAutomatico_TO carries before and after values as
 * strings, with enum-typed areas and reason. FiltroEscalamientoViewModel_TO holds optional filter
 * codes and a list of FiltroItemEsc_TO results. EditarEscalamientoViewModel_TO shows a single
 * record with its display names, their numeric codes, a typed reference object and a response
 * document.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.HG.TO
{
    public class EditarEscalamientoViewModel_TO
    {
        public decimal CodEscalamiento { get; set; }
        public string Entidad { get; set; }
        public string AreaSolicitud { get; set; }
        public string AreaEscalado { get; set; }
        public string SubAreaEscalado { get; set; }
        public string EstadoEsc { get; set; }
        public string MotivoEsc { get; set; }
        public string TipoTramite { get; set; }
        public string TipoEscalamiento { get; set; }

        /// <summary>
        /// Numeric codes for most of the display strings above; CodTipoOrigen has no display
        /// string, and Entidad has no code here.
        /// </summary>
        public decimal CodAreaEscalado { get; set; }
        public decimal CodAreaSolicitud { get; set; }
        public decimal CodSubAreaEscalado { get; set; }
        public decimal CodEstadoEsc { get; set; }
        public decimal CodTipoOrigen { get; set; }
        public decimal CodTipoEscalamiento { get; set; }
        public decimal CodTipoTramite { get; set; }
        public decimal CodMotivo { get; set; }


        public string UsuarioRespuesta { get; set; }
        public string UsuarioCreacion { get; set; }
        public string Observaciones { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime? FechaRespuesta { get; set; }
        public string Referencias { get; set; }
        /// <summary>
        /// Accepts any IEscalamientoReferenciable_TO, such as ReferenciaVinculacion_TO or
        /// ReferenciaAusencia_TO, next to the plain Referencias string.
        /// </summary>
        public IEscalamientoReferenciable_TO ReferenciaObjeto { get; set; }
        public string ModeloAjuste { get; set; }
        public bool TieneDocumentos { get; set; }
        /// <summary>
        /// EsConsulta and EsGestion are independent flags; this class does not keep them mutually
        /// exclusive.
        /// </summary>
        public bool EsConsulta { get; set; }
        public bool EsGestion { get; set; }
        public string NuevasObservaciones { get; set; }
        /// <summary>
        /// Uses the same document shape as other escalamiento documents; it stays null until
        /// assigned.
        /// </summary>
        public EscalamientonDocumento_TO ArchivoRespuesta { get; set; }

    }


    /// <summary>
    /// All codes are non-nullable decimals, so an unset one reads as 0. CodSubAreaEsc and
    /// CodMotivoEsc are named differently from CodSubAreaEscalado and CodMotivo in
    /// EditarEscalamientoViewModel_TO, so they would not pair by name.
    /// </summary>
    public class NuevoEscalamientoViewModel_TO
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

    /// <summary>
    /// Before and after values travel as single strings; an unset area or reason holds its enum's
    /// zero value.
    /// </summary>
    public class NuevoEscalamientoAutomatico_TO
    {
        public string ValoresAnteriores { get; set; }
        public string ValoresNuevos { get; set; }
        public EnumAreaEscalamiento_TO AreaSolicitud { get; set; }
        public EnumAreaEscalamiento_TO AreaEscalado { get; set; }
        public EnumMotivoEscalamiento_TO MotivoEscalamiento { get; set; }
    }

    /// <summary>
    /// Each filter code is nullable and explicitly null by default, so an unset filter can be told
    /// apart from a real code of 0.
    /// </summary>
    public class FiltroEscalamientoViewModel_TO
    {
        public string TipoConsulta { get; set; }
        public decimal? CodEstado { get; set; } = null;
        public decimal? CodEscalamiento { get; set; } = null;
        public decimal? CodAreaSolicitud { get; set; } = null;
        public decimal? CodSubAreaSolicitud { get; set; } = null;
        public decimal? CodMotivo { get; set; } = null;

        /// <summary>
        /// Starts as an empty list, so results can be added or iterated without a null check.
        /// </summary>
        public List<FiltroItemEsc_TO> Lista { get; set; } = new List<FiltroItemEsc_TO>();
    }


    /// <summary>
    /// One result row with display strings instead of codes; FechaRespuesta is nullable while
    /// FechaCreacion is not.
    /// </summary>
    public class FiltroItemEsc_TO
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
        public string TipoEscalamiento { get; set; }
        public string Observaciones { get; set; }
        public string UsuarioCreacion { get; set; }
        public string UsuarioRespuesta { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime? FechaRespuesta { get; set; }
        public string Referencia { get; set; }
    }



    /// <summary>
    /// One document attached to an escalamiento, with the same fields as
    /// CertificacionDocumento_M_TO; EsObligatorio and EsValido are string flags, while Existe is a
    /// decimal.
    /// </summary>
    public class EscalamientonDocumento_TO
    {
        public decimal CodEscalamiento { get; set; } 
        public decimal CodTipoDocumento { get; set; } 
        public string TipoDocumento { get; set; } 
        public string EsObligatorio { get; set; } 
        public string NombreOriginal { get; set; } 
        public string Ruta { get; set; } 
        public string EsValido { get; set; } 
        public decimal Existe { get; set; } 
        public string Observaciones { get; set; } 
    }








}
