/*
 * Links one report code to one signature code.
 */
namespace FendaNo.Modelo.AH
{
    public class ReporteFirma_MFM
    {
        public decimal CODREPORTE { get; set; }
        public decimal CODFIRMA { get; set; }
    }
}
