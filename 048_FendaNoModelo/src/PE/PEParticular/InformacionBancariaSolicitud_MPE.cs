/*
 * Holds account number, bank and account type per CODPRESTACIONECONOMICA and CODEMPLEADO. Here
 * CODBANCO is nullable, so a missing bank stays null.
 */
namespace FendaNo.Modelo.PE.PEParticular
{
    public class InformacionBancariaSolicitud_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }

        public decimal CODEMPLEADO { get; set; }

        public string NUMCUENTA { get; set; }

        public decimal? CODBANCO { get; set; }

        public string CODCUENTATIPO { get; set; }
    }
}
