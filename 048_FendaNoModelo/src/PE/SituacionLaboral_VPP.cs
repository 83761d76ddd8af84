/*
 * Employment situation with text values and their codes side by side. SituacionLaboral_MIPE
 * repeats every property here and adds more.
 */
namespace FendaNo.Modelo.PE
{
    public class SituacionLaboral_VPP
    {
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
        /// <summary>
        /// CODCARGOEMPRESA and CODDEPENDENCIA are string codes, while CODCIUDAD is a non-nullable
        /// decimal that reads 0 when unset.
        /// </summary>
        public string CODCARGOEMPRESA { get; set; }
        public decimal? CODCARGONIVEL { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public decimal CODCIUDAD { get; set; }

    }
}
