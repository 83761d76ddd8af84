/*
 * Code and text for one SANCIONMORARESPUESTA option, with a required CODREPORTE that reads 0 when
 * unset and a FINALIZAPROCESO flag kept as a string.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class SancionMoraRespuesta_MPE_TO
    {
        public decimal CODSANCIONMORARESPUESTA { get; set; }
        public string SANCIONMORARESPUESTA { get; set; }
        public decimal CODREPORTE { get; set; }
        public string FINALIZAPROCESO { get; set; }
    }
}
