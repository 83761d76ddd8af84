/*
 * Maps one sancion mora answer to a report code and a FINALIZAPROCESO text value.
 */
namespace EvbeLio.PE.Modelo
{
    public class SancionMoraRespuesta_MPE
    {
        public decimal CODSANCIONMORARESPUESTA { get; set; }
        public string SANCIONMORARESPUESTA { get; set; }              
        public decimal CODREPORTE { get; set; }
        public string FINALIZAPROCESO { get; set; }

    }
}
