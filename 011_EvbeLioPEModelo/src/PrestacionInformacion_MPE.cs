/*
 * Flat record of the employee data tied to a prestacion economica. It is keyed by
 * CODPRESTACIONECONOMICA and CODEMPLEADO and holds names, document, contact, regimes, job and
 * place both as text and as codes.
 */
namespace EvbeLio.PE.Modelo
{
    public class PrestacionInformacion_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string NOMBRES { get; set; }
        public string APELLIDOS { get; set; }
        public string TIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public string EMAIL { get; set; }
        public string MOVIL { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string REGIMENCESANTIA { get; set; }
        public string REGIMENPENSION { get; set; }
        public string CARGOEMPRESA { get; set; }
        public string CARGONIVEL { get; set; }
        public string DEPENDENCIA { get; set; }
        public string CIUDAD { get; set; }
        public string DEPARTAMENTO { get; set; }
        /// <summary>
        /// The regime, level and city codes are nullable decimals, while CODCARGOEMPRESA and
        /// CODDEPENDENCIA are strings, so code comparisons differ by field.
        /// </summary>
        public decimal? CODREGIMENCESANTIA { get; set; }
        public decimal? CODREGIMENPENSION { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public decimal? CODCARGONIVEL { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public decimal? CODCIUDAD { get; set; }
        public decimal? CODREGIMENCESANTIASFG { get; set; }
        public string REGIMENCESANTIASFG { get; set; }
    }
}
