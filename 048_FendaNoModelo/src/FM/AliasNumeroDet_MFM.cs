/*
 * Maps CODENTRADA to CODSALIDA under one CODALIASNUMERO; all three are strings.
 */
namespace FendaNo.Modelo.FM
{
    public partial class AliasNumeroDet_MFM
    {
        public string CODALIASNUMERO { get; set; }
        public string CODENTRADA { get; set; }
        public string CODSALIDA { get; set; }
    }
}
