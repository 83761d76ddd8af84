/*
 * Data class for a subtype row under a CODAUSENCIATIPO, with a text ACTIVA flag.
 */
namespace EvbeLio.SS.Modelo
{
    public class AusenciaSubTipo_MSS
    {
        public decimal CODAUSENCIATIPO { get; set; }
        public decimal CODAUSENCIASUBTIPO { get; set; }
        public string AUSENCIASUBTIPO { get; set; }
        public string ACTIVA { get; set; }
        /// <summary>
        /// OPCIONES and CODVINCULACIONNOVEDAD are optional and are null when unset.
        /// </summary>
        public decimal? OPCIONES { get; set; }
        public string CODCONCEPTO { get; set; }
        public decimal? CODVINCULACIONNOVEDAD { get; set; }
    }
}
