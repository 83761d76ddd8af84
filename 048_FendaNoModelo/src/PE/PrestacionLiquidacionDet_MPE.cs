using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Modelo para almacenar la liquidación de la prestación por factores
    /// </summary>
    public class PrestacionLiquidacionDet_MPE
    {
        /// <summary>
        /// Campo CODPRESTACION
        /// </summary>
        public decimal CODPRESTACION { get; set; }

        /// <summary>
        /// Campo CODFACTOR
        /// </summary>
        public string CODFACTOR { get; set; }

        /// <summary>
        /// Campo VALOR
        /// </summary>
        public decimal VALOR { get; set; }
        /// <summary>
        /// Campo CODTERCERO
        /// </summary>
        public decimal? CODTERCERO { get; set; }
        /// <summary>
        /// FACTOR is not mapped; only CODFACTOR is stored.
        /// </summary>
        [NotMapped]
        public string FACTOR { get; set; }
    }
}
