/*
 * Pairs the decimal CODREGIMENPENSIONES with its REGIMENPENSIONES text.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class RegimenPension_MPE_TO
    {
        public decimal CODREGIMENPENSIONES { get; set; }
        public string REGIMENPENSIONES { get; set; }
    }
}
