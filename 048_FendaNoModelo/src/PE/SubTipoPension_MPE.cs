/*
 * Decimal code and name pair for one SUBTIPOPENSION; data only.
 */
namespace FendaNo.Modelo.PE
{
    public class SubTipoPension_MPE
    {
        public decimal CODSUBTIPOPENSION { get; set; }
        public string SUBTIPOPENSION { get; set; }
    }
}
