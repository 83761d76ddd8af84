/*
 * Pairs a PensionRespuesta_MPE, created non-null, with a Resultado string and four TipoA strings.
 */
namespace FendaNo.Modelo.PE
{
    public class PensionRespuestaVM
    {
        public PensionRespuesta_MPE PensionRespuesta { get; set; } = new PensionRespuesta_MPE();
        public string Resultado { get; set; }
        public string TipoAAdmin { get; set; }
        public string TipoAAclaratoria { get; set; }
        public string TipoARevocatoria { get; set; }
        public string TipoARecurso { get; set; }
    }
}
