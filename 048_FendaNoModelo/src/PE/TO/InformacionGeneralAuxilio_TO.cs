/*
 * Summary of a benefit request for display, pairing each type, subtype, procedure and state code
 * with its text label, plus the filing number and a RadicadoPorOficio string. Only the state code
 * is nullable.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class InformacionGeneralAuxilio_TO
    {      
        public decimal CodTipoPrestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
        public string NumRadicado { get; set; }
        public string RadicadoPorOficio { get; set; }
    }
}
