/*
 * Decimal code and text name pair for one REGIMENPENSIONES entry; data only.
 */
namespace FendaNo.Modelo.PE
{
    public class RegimenPension_MPE
    {
        public decimal CODREGIMENPENSIONES { get; set; }
        public string REGIMENPENSIONES { get; set; }
    }
}
