/*
 * Employment situation holding text values only, the employee code and the REGIMENCESANTIASFG code
 * and name. It lacks the other code fields of SituacionLaboral_VPP.
 */
namespace FendaNo.Modelo.PE
{
    public class SituacionLaboral_MPE
    {
        public string REGIMENCESANTIA { get; set; }
        public string REGIMENPENSION { get; set; }
        public string CARGOEMPRESA { get; set; }
        public string CARGONIVEL { get; set; }
        public string DEPENDENCIA { get; set; }
        public string CIUDAD { get; set; }
        public string DEPARTAMENTO { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal? CODREGIMENCESANTIASFG { get; set; }
        public string REGIMENCESANTIASFG { get; set; }
    }
}
