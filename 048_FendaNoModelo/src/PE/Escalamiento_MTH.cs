/*
 * Mirrors the stored escalamiento row, with upper-case column names and decimal keys for entity,
 * type, areas, sub-area, procedure type, motive and state. LOGAJUSTES, ESAUTOMATICO and
 * ENTIDADCREACION are plain strings. FECHARESPUESTA is the only nullable date, so a row can exist
 * without a response date, and the other two dates read DateTime.MinValue when unset.
 */
namespace FendaNo.Modelo.PE
{
    public class Escalamiento_MTH
    {
        public decimal CODESCALAMIENTO { get; set; }
        public decimal CODENTIDAD { get; set; }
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
        public string LOGAJUSTES { get; set; }
        public string ESAUTOMATICO { get; set; }
        public string ENTIDADCREACION { get; set; }
        public DateTime FECHACREACION { get; set; }
        public DateTime? FECHARESPUESTA { get; set; }
        public DateTime FECHAMODIFICACION { get; set; }
    }
}
