/*
 * A join row linking CODTIPOPENSION, CODPENSIONTIPOPENSIONADO and CODSUBTIPOPENSION keys; all
 * default to zero.
 */
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class SubTipoXTipoPension_MPE_TO
    {
        public decimal CODTIPOPENSION { get; set; }
        public decimal CODPENSIONTIPOPENSIONADO { get; set; }
        public decimal CODSUBTIPOPENSION { get; set; }
    }
}
