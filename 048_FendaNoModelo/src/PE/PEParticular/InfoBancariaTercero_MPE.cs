/*
 * Holds third-party bank account data for a CODPRESTACIONECONOMICA. Every number is a non-nullable
 * decimal, so an unset bank or document code reads as 0, not null.
 */
namespace FendaNo.Modelo.PE.PEParticular
{
    public class InfoBancariaTercero_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public string NUMCUENTA { get; set; }
        public decimal CODBANCO { get; set; }
        public string CODCUENTATIPO { get; set; }
        public string NOMBRETITULAR { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public decimal NUMERODOCUMENTO { get; set; }
    }
}
