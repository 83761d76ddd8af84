/*
 * Carries the data for withdrawing a benefit: three message texts shown to the user, an optional
 * reason code, free-text notes and the withdrawing user.
 */
namespace EvbeLio.PE.Modelo
{
    public class Desistimiento_M
    {
        public decimal CodPrestacion { get; set; }
        public string MensajeTop { get; set; }
        public string MensajeBotton { get; set; }
        public string MensajeConfirmar { get; set; }
        public decimal? CodMotivoDesistimiento { get; set; }
        public string ObsDesistimiento { get; set; }
        public string UsuarioDesiste { get; set; }
    }
}
