/*
 * Display form of a liquidation factor line: FACTOR and TERCERO are plain strings with no
 * NotMapped attribute, unlike in PrestacionLiquidacionDet_MPE_TO.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionLiquidacionDet_M_TO
    {
        public decimal CODPRESTACION { get; set; }
        public string CODFACTOR { get; set; }
        public string FACTOR { get; set; }
        public decimal VALOR { get; set; }
        public decimal? CODTERCERO { get; set; }
        public string TERCERO { get; set; }
    }
}
