/*
 * Holds the same three string codes as ALIASNUMERODET_TFM, with no logic.
 */
namespace EvbeLio.HG.Modelo
{
    public class AliasNumeroDet_MH
    {
        public string CODALIASNUMERO { get; set; }
        public string CODENTRADA { get; set; }
        public string CODSALIDA { get; set; }
    }
}
