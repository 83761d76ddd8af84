/*
 * Three string codes held as settable properties; the class has no logic.
 */
namespace EvbeLio.FM.Modelo
{
    public class AliasNumeroDet_MFM
    {
        public string CODALIASNUMERO { get; set; }
        public string CODENTRADA { get; set; }
        public string CODSALIDA { get; set; }
    }
}
