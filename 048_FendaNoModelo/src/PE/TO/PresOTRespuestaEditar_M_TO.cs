/*
 * Screen model for editing a response, with a Modo string and header fields.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PresOTRespuestaEditar_M_TO
    {
        public decimal CodPrestacion { get; set; }
        public string Modo { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }
        public string Empleado { get; set; }
        /// <summary>
        /// Initialized inline, so a new instance never starts with a null PresOTRespuesta;
        /// assigning null later is still possible.
        /// </summary>
        public PresOTRespuesta_MPE_TO PresOTRespuesta { get; set; } = new PresOTRespuesta_MPE_TO();
    }
}
