/*
 * Summarizes the employee behind a benefit process, keyed by CODPRESTACIONECONOMICA. It holds
 * joined names, document type, contact, regimes, position, level, unit, city, department and RNEC
 * data. Most codes sit beside their text, such as CODREGIMENCESANTIA with REGIMENCESANTIA.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE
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
        /// <summary>
        /// Unlike most codes in this class, CODTIPODOCUMENTO is not nullable, so an unset value
        /// reads 0.
        /// </summary>
        public decimal CODTIPODOCUMENTO { get; set; }
        public decimal? CODREGIMENCESANTIA { get; set; }
        public string REGIMENCESANTIA { get; set; }
        public string REGIMENPENSION { get; set; }
        public string CARGOEMPRESA { get; set; }
        public string CARGONIVEL { get; set; }
        public string DEPENDENCIA { get; set; }
        /// <summary>
        /// CIUDAD and DEPARTAMENTO are the text that goes with this optional city code.
        /// </summary>
        public decimal? CODCIUDAD { get; set; }
        public string CIUDAD { get; set; }
        public string DEPARTAMENTO { get; set; }
        public string CONSULTA_RNEC { get; set; }
        public decimal? CODESTADODOC_RNEC { get; set; }
        public DateTime? FECHA_RNEC { get; set; }
        public decimal? CODREGIMENPENSION { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public decimal? CODCARGONIVEL { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public decimal? CODREGIMENCESANTIASFG { get; set; }
        public string REGIMENCESANTIASFG { get; set; }
    }
}
