/*
 * Plain record of codes and strings; only CODREPORTE is nullable, so an absent report code is null
 * while the other codes read as zero.
 */
namespace EvbeLio.PE.Modelo
{
    public class BonoResultado_MPE
    {
        public decimal CODBONORESULTADO { get; set; }
        public decimal CODRESULTBONOSTRASLADOS { get; set; }
        public decimal? CODREPORTE { get; set; }
        public string NUMERACIONAUTOMATICA { get; set; }
        public string ESRESOLUCION { get; set; }
        public string FINALIZAPROCESO { get; set; }

    }
}
