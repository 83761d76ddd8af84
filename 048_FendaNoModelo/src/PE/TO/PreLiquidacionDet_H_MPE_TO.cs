/*
 * One factor and value line tied to a prestacion and a consecutive number, with an optional
 * third-party code.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PreLiquidacionDet_H_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CONSECUTIVO { get; set; }
        public string CODFACTOR { get; set; }
        public decimal VALOR { get; set; }
        public decimal? CODTERCERO { get; set; }

        /// <summary>
        /// NotMapped makes Entity Framework skip FACTOR, so it has no column and must be set
        /// separately.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string FACTOR { get; set; }
    }
}
