/*
 * One liquidation factor line for a prestacion, with a value and an optional third-party code.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionLiquidacionDet_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public string CODFACTOR { get; set; }
        public decimal VALOR { get; set; }
        public decimal? CODTERCERO { get; set; }

        /// <summary>
        /// Entity Framework ignores FACTOR, so it is never read from or written to a column.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string FACTOR { get; set; }
    }
}
