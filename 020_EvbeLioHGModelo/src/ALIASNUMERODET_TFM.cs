/*
 * Holds three string codes, CODALIASNUMERO, CODENTRADA and CODSALIDA, with no behavior.
 */
namespace EvbeLio.HG.Modelo
{
    public class ALIASNUMERODET_TFM
    {
        public string CODALIASNUMERO { get; set; }
        public string CODENTRADA { get; set; }
        public string CODSALIDA { get; set; }
    }
}
