/*
 * Holds three string codes: an alias code with an entry code and an exit code.
 */
namespace EvbeLio.PP.Modelo
{
    public class AliasNumeroDet_MH
    {
        public string CODALIASNUMERO { get; set; }

        public string CODENTRADA { get; set; }

        public string CODSALIDA { get; set; }
    }
}
