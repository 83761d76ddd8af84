namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Employee work situation. CODCIUDAD is non-nullable here, so an absent city becomes 0.
    /// REGIMENPENSION and REGIMENPENSIONES are separate fields, each with its own code.
    /// </summary>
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
