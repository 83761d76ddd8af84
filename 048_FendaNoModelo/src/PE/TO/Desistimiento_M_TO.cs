/*
 * Holds a prestación code, three message texts, an optional reason code and the observations for a
 * desistimiento.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class Desistimiento_M_TO
    {
        public decimal CodPrestacion { get; set; }
        public string MensajeTop { get; set; }
        public string MensajeBotton { get; set; }
        public string MensajeConfirmar { get; set; }
        public decimal? CodMotivoDesistimiento { get; set; }
        public string ObsDesistimiento { get; set; }
    }
}
