/*
 * Two shapes of an escalamiento record plus a document record. Escalamiento_MTH_TO uses upper-case
 * column-style names, numeric codes, an ESAUTOMATICO string flag and a LOGAJUSTES text.
 * Escalamiento_M_TO is a smaller mixed-case form that holds the entity as text.
 * CertificacionDocumento_M_TO has the same fields as EscalamientonDocumento_TO.
 */
using System;

namespace FendaNo.Modelo.HG.TO
{
    public class Escalamiento_MTH_TO
    {
        public decimal CODESCALAMIENTO { get; set; }
        public decimal CODENTIDAD { get; set; }
        public string ENTIDADCREACION { get; set; }
        public decimal CODTIPOESC { get; set; }
        public decimal CODAREASOLICITUD { get; set; }
        public decimal CODAREAESCALADO { get; set; }
        public decimal CODSUBAREAESC { get; set; }
        public decimal CODTIPOTRAMITEESC { get; set; }
        public decimal CODMOTIVOESC { get; set; }
        public decimal CODESTADOESC { get; set; }
        public string USUARIORESPUESTA { get; set; }
        public string USUARIOCREACION { get; set; }
        public string OBSERVACIONES { get; set; }
        /// <summary>
        /// LOGAJUSTES is free text; nothing here limits its size or format.
        /// </summary>
        public string LOGAJUSTES { get; set; }
        public string ESAUTOMATICO { get; set; }
        public DateTime FECHACREACION { get; set; }
        /// <summary>
        /// Only FECHARESPUESTA is nullable; FECHACREACION and FECHAMODIFICACION hold
        /// DateTime.MinValue if never set.
        /// </summary>
        public DateTime? FECHARESPUESTA { get; set; }
        public DateTime FECHAMODIFICACION { get; set; }
    }

    public class Escalamiento_M_TO
    {
        public decimal CodEscalamiento {  get; set; } 
        public string Entidad { get; set; } 
        public decimal CodAreaSolicitud { get; set; } 
        public decimal CodAreaEscalado { get; set; } 
        /// <summary>
        /// Named CodSubmoduloEsc here, unlike CODSUBAREAESC above, so copying between the two
        /// classes has to map it explicitly.
        /// </summary>
        public decimal CodSubmoduloEsc { get; set; } 
        public decimal CodTipoTramiteEsc { get; set; } 
        public decimal CodMotivoEsc { get; set; } 
        public decimal CodEstadoEsc { get; set; } 
        /// <summary>
        /// UsuarioAsignado has no same-named counterpart in Escalamiento_MTH_TO, which has
        /// USUARIORESPUESTA and USUARIOCREACION instead.
        /// </summary>
        public string UsuarioAsignado { get; set; } 
        public string Observaciones { get; set; } 
        public DateTime FechaCreacion { get; set; } 
        public DateTime? FechaRespuesta { get; set; } 
        public DateTime FechaModificacion { get; set; } 
    }



    public class CertificacionDocumento_M_TO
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
