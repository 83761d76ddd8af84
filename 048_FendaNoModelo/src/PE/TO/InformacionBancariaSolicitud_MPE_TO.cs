/*
 * Holds the account for a CODPRESTACIONECONOMICA and employee; CODBANCO is nullable, so the bank
 * can be left unset.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class InformacionBancariaSolicitud_MPE_TO
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string NUMCUENTA { get; set; }
        public decimal? CODBANCO { get; set; }
        public string CODCUENTATIPO { get; set; }
    }
}
