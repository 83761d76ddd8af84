/*
 * Stores one formula for each combination of liquidation type, benefit type, process type and
 * factor. It keeps the source and final formula text, a priority and observations.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE
{
    public class PrestacionFormula_MFM
    {
        public decimal CODTIPOPRESTACIONLIQ { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public string CODFACTOR { get; set; }
        public string FORMULAFUENTE { get; set; }
        public string FORMULA { get; set; }
        public decimal PRIORIDAD { get; set; }
        public string OBSERVACIONES { get; set; }

        /// <summary>
        /// Entity Framework ignores VALOR and CODTERCERO. They share name and type with the fields
        /// in PrestacionLiquidacionDet_MPE.
        /// </summary>
        [NotMapped]
        public decimal VALOR { get; set; }
        [NotMapped]
        public decimal? CODTERCERO { get; set; }
    }
}
