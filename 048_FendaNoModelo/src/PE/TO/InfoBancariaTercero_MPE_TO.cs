/*
 * Holds bank account and holder identity for a CODPRESTACIONECONOMICA. NUMCUENTA is text while
 * NUMERODOCUMENTO is a decimal, and all numeric fields are non-nullable, so unset ones read as 0.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class InfoBancariaTercero_MPE_TO
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public string NUMCUENTA { get; set; }
        public decimal CODBANCO { get; set; }
        public string CODCUENTATIPO { get; set; }
        public string NOMBRETITULAR { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public decimal NUMERODOCUMENTO { get; set; }

        public InfoBancariaTercero_MPE_TO()
        {
        }
    }
}
