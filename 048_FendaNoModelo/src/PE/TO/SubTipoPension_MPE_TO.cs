/*
 * Pairs the CODSUBTIPOPENSION key with its SUBTIPOPENSION text.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class SubTipoPension_MPE_TO
    {
        public decimal CODSUBTIPOPENSION { get; set; }
        public string SUBTIPOPENSION { get; set; }
    }
}
