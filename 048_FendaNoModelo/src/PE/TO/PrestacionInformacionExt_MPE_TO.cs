/*
 * Employee view of a prestacion that pairs each regime, position, level, dependency and city label
 * with its code. It ends with a non-nullable CONSECUTIVO.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionInformacionExt_MPE_TO
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string NOMBRES { get; set; }
        public string APELLIDOS { get; set; }
        public string TIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public string EMAIL { get; set; }
        public string MOVIL { get; set; }
        /// <summary>
        /// The document type appears both as the label TIPODOCUMENTO and as the non-nullable code
        /// CODTIPODOCUMENTO, which reads 0 when unset.
        /// </summary>
        public decimal CODTIPODOCUMENTO { get; set; }
        public string REGIMENCESANTIA { get; set; }
        public string REGIMENPENSION { get; set; }
        public string CARGOEMPRESA { get; set; }
        public string CARGONIVEL { get; set; }
        public string DEPENDENCIA { get; set; }
        public string CIUDAD { get; set; }
        public string DEPARTAMENTO { get; set; }
        public decimal? CODREGIMENCESANTIA { get; set; }
        public decimal? CODREGIMENPENSION { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public decimal? CODCARGONIVEL { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public decimal? CODCIUDAD { get; set; }
        public decimal? CODREGIMENCESANTIASFG { get; set; }
        public string REGIMENCESANTIASFG { get; set; }
        /// <summary>
        /// CONSECUTIVO is the only field beyond those of PrestacionInformacion_MPE_TO. The classes
        /// are separate, so neither sees changes made to the other.
        /// </summary>
        public decimal CONSECUTIVO { get; set; }
    }
}
