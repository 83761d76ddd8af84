/*
 * Pairs a decimal origin code, CODCONSULTAORIGEN, with its text name.
 */
namespace FendaNo.Modelo.FM
{
    public class ConsultaOrigen_MFM
    {
        public decimal CODCONSULTAORIGEN { get; set; }
        public string CONSULTAORIGEN { get; set; }
    }
}
