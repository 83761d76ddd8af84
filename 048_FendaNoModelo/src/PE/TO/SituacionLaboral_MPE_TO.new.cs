/*
 * Employment situation of one employee, keyed by CODEMPLEADO, carrying a code and a display text
 * for each régimen, cargo, nivel, dependencia and ciudad. Two pension pairs exist,
 * CODREGIMENPENSION/REGIMENPENSION and CODREGIMENPENSIONES/REGIMENPENSIONES, plus an SFG cesantía
 * pair. Codes are nullable except CODEMPLEADO and CODCIUDAD. CODCARGOEMPRESA and CODDEPENDENCIA
 * are strings, and DEPARTAMENTO has no code.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class SituacionLaboral_MPE_TO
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
        public string CODCARGOEMPRESA { get; set; }
        public decimal? CODCARGONIVEL { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public decimal CODCIUDAD { get; set; }
        public decimal? CODREGIMENCESANTIASFG { get; set; }
        public string REGIMENCESANTIASFG { get; set; }
        public string REGIMENPENSIONES { get; set; }
        public decimal? CODREGIMENPENSIONES { get; set; }
    }
}
