/*
 * Employee view of a prestacion that carries text labels alongside codes for document type,
 * regimes, position, level, dependency and city.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionInformacion_MPE_TO
    {
        /// <summary>
        /// Holds the same fields as PrestacionInformacionExt_MPE_TO except CONSECUTIVO; with no
        /// inheritance between them, edits to one are not reflected in the other.
        /// </summary>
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
        /// Regime, level and city codes are nullable, so a missing code stays null.
        /// </summary>
        public decimal? CODREGIMENCESANTIA { get; set; }
        public decimal? CODREGIMENPENSION { get; set; }
        /// <summary>
        /// CODCARGOEMPRESA and CODDEPENDENCIA are string codes, unlike the decimal codes around
        /// them.
        /// </summary>
        public string CODCARGOEMPRESA { get; set; }
        public decimal? CODCARGONIVEL { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public decimal? CODCIUDAD { get; set; }
        public decimal? CODREGIMENCESANTIASFG { get; set; }
        public string REGIMENCESANTIASFG { get; set; }
    }
}
