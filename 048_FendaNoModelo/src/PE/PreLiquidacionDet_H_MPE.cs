using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Same fields as PrestacionLiquidacionDet_MPE, plus a CONSECUTIVO number next to
    /// CODPRESTACION.
    /// </summary>
    public class PreLiquidacionDet_H_MPE
    {
        /// <summary>
        /// Campo CODPRESTACION
        /// </summary>
        public decimal CODPRESTACION { get; set; }

        /// <summary>
        /// Campo Consecutivo
        /// </summary>
        public decimal CONSECUTIVO { get; set; }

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
        /// Not mapped; only CODFACTOR is stored.
        /// </summary>
        [NotMapped]
        public string FACTOR { get; set; }
    }
}
