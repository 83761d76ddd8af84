/*
 * Employment situation record carrying most items both as display text and as a code: regimes,
 * company position, level, dependency and city, plus department as text only. It repeats every
 * property of SituacionLaboral_VPP and adds the REGIMENCESANTIASFG and REGIMENPENSIONES code and
 * name pairs.
 */
namespace FendaNo.Modelo.PE
{
    public class SituacionLaboral_MIPE
    {
        //INCORPORA NUEVOS TERMINOS PARA FG Y PENSIONES
        public string REGIMENCESANTIA { get; set; }
        public string REGIMENPENSION { get; set; }
        public string CARGOEMPRESA { get; set; }
        public string CARGONIVEL { get; set; }
        public string DEPENDENCIA { get; set; }
        public string CIUDAD { get; set; }
        public string DEPARTAMENTO { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal? CODREGIMENCESANTIA { get; set; }
        public decimal? CODREGIMENPENSION { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public decimal? CODCARGONIVEL { get; set; }
        public string CODDEPENDENCIA { get; set; }
        /// <summary>
        /// Like CODEMPLEADO, CODCIUDAD is non-nullable while the other codes are nullable, so an
        /// unset city reads as 0.
        /// </summary>
        public decimal CODCIUDAD { get; set; }
        public decimal? CODREGIMENCESANTIASFG { get; set; }
        public string REGIMENCESANTIASFG { get; set; }
        public string REGIMENPENSIONES { get; set; }
        public decimal? CODREGIMENPENSIONES { get; set; }
    }
}
