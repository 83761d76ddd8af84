/*
 * Holds one employment link's pension and severance settings: the link number plus optional
 * regime, fiscal, link type and norm codes, and text flags.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PP.TO
{
    public class Docente_MPP_TO
    {
        /// <summary>
        /// NUMVINCULACION is the only non-nullable number here, so an unset value reads as zero,
        /// never null.
        /// </summary>
        public decimal NUMVINCULACION { get; set; }
        public decimal? CESANTIASPAGADAS { get; set; }
        public string CONPASIVO { get; set; }
        public decimal? REGIMENPENSIONES { get; set; }
        public decimal? CODREGIMENPENSION { get; set; }
        public decimal? CODREGIMENCESANTIA { get; set; }
        public decimal? CODSITUADOFISCAL { get; set; }
        public decimal? CODVINCULACIONTIPO { get; set; }
        public decimal? CODNORMAVINCULACION { get; set; }
        public decimal? CODREGIMENCESANTIASFG { get; set; }
        public string CONPASIVOFMG { get; set; }
        public string ESFALLO { get; set; }
    }
}
