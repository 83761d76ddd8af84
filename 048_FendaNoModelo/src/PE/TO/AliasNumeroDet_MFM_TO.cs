/*
 * Holds an alias number code with entry and exit codes, all as strings.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class AliasNumeroDet_MFM_TO
    {
        public string CODALIASNUMERO { get; set; }
        public string CODENTRADA { get; set; }
        public string CODSALIDA { get; set; }
    }
}
