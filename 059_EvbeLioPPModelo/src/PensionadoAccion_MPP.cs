/*
 * Configures a pensioner action by type, with optional retirement cause, labor situation and
 * novelty codes. SOLOMARCAR and REFERENCIA1 are free strings.
 */
namespace EvbeLio.PP.Modelo
{
    public class PensionadoAccion_MPP
    {
        public decimal CODPENSIONADOACCION { get; set; }
        public decimal CODPENSIONADOACCIONTIPO { get; set; }
        public decimal? CODCAUSARETIRO { get; set; }
        public string REFERENCIA1 { get; set; }
        public decimal? CODSITUACIONLABORAL { get; set; }
        public decimal? CODVINCULACIONNOVEDAD { get; set; }
        public string SOLOMARCAR { get; set; }
    }
}
