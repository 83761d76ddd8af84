/*
 * Joins an hour sub-type with its concept code, its parent hour type code and both texts.
 */
namespace EvbeLio.PP.Modelo
{
    public class SubTipoHoraProgramacion_MVPP
    {
        public decimal CODSUBTIPOHORA { get; set; }
        public string CODCONCEPTO { get; set; }
        public decimal CODTIPOHORA { get; set; }
        public string SUBTIPOHORA { get; set; }
        public string TIPOHORA { get; set; }
    }
}
