/*
 * Read shape for a news-report detail line joined with employee names, dependency, position and
 * code/description pairs. Three derived properties turn these into display values: a full name,
 * the current position and the news description. A second class repeats the same fields without
 * any derived members.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class ReporteNovedadDet_VPP
    {
        public decimal CODREPORTENOVEDAD { get; set; }
        public decimal REPORTENOVEDADDET { get; set; }
        public string PERIODO { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal CODEMPLEADORESPONSABLE { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public string DEPENDENCIA { get; set; }
        public string CODDEPENDENCIAGOBIERNA { get; set; }
        public string DEPENDENCIAGOBIERNA { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public string CARGOEMPRESA { get; set; }
        
        public string CODENCARGO { get; set; }
        public string CARGOENCARGO { get; set; }
        public string CODTIPONOVEDADRENO { get; set; }
        public string TIPONOVEDADRENO { get; set; }
        public decimal? CODAUSENCIASUBTIPO { get; set; }
        public string AUSENCIASUBTIPO { get; set; }
        public decimal? CODSITUACIONLABORAL { get; set; }
        public string SITUACIONLABORAL { get; set; }
        public DateTime? FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public DateTime? FECHARETIRO { get; set; }
        public decimal DIAS { get; set; }
        public string CODESTADOREPNOV { get; set; }
        public string ESTADOREPNOV { get; set; }
        public decimal? CODCAUSARETIRO { get; set; }
        public string CAUSARETIRO { get; set; }
        public decimal? CODNOVADICIONAL { get; set; }
        public string NOVADICIONAL { get; set; }

        /// <summary>
        /// Surnames come first, then given names, joined by single spaces. With string + a null
        /// part adds nothing, so a missing APELLIDO2 leaves two spaces in a row.
        /// </summary>
        [NotMapped]
        public string NombresCompletos { get { return APELLIDO1 + " " + APELLIDO2 + " " + NOMBRE1 + " " + NOMBRE2; } }
        /// <summary>
        /// A null, empty or whitespace-only CODENCARGO selects CARGOEMPRESA. Any other value
        /// selects CARGOENCARGO, even if that description is null.
        /// </summary>
        public string CargoActual
        {
            get
            {
                return string.IsNullOrWhiteSpace(CODENCARGO) ? CARGOEMPRESA : CARGOENCARGO;
            }
        }
        /// <summary>
        /// The check order sets priority: labour situation, then absence subtype, then retirement
        /// cause, then additional news. The check is on each code's HasValue, but the matching
        /// description is returned, and it may be null. For example, with both CODAUSENCIASUBTIPO
        /// and CODCAUSARETIRO set, it returns AUSENCIASUBTIPO. With no code set it returns an empty
        /// string.
        /// </summary>
        public string TipoNovedad
        {
            get
            {
                string novedad = "";
                if (CODSITUACIONLABORAL.HasValue) novedad = SITUACIONLABORAL;
                else if (CODAUSENCIASUBTIPO.HasValue) novedad = AUSENCIASUBTIPO;
                else if (CODCAUSARETIRO.HasValue) novedad = CAUSARETIRO;
                else if (CODNOVADICIONAL.HasValue) novedad = NOVADICIONAL;

                return novedad;
            }
        }
    }

    /// <summary>
    /// Same fields as ReporteNovedadDet_VPP, but without NombresCompletos, CargoActual or
    /// TipoNovedad.
    /// </summary>
    public class ReporteNovedadDet_VPPFiltro
    {
        public decimal CODREPORTENOVEDAD { get; set; }
        public decimal REPORTENOVEDADDET { get; set; }
        public string PERIODO { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal CODEMPLEADORESPONSABLE  { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; } 
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public string DEPENDENCIA { get; set; }
        public string CODDEPENDENCIAGOBIERNA { get; set; }
        public string DEPENDENCIAGOBIERNA { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public string CARGOEMPRESA { get; set; }
       
        public string CODENCARGO { get; set; }
        public string CARGOENCARGO { get; set; }
        public string CODTIPONOVEDADRENO { get; set; }
        public string TIPONOVEDADRENO { get; set; }
        public decimal? CODAUSENCIASUBTIPO { get; set; }
        public string AUSENCIASUBTIPO { get; set; }
        public decimal? CODSITUACIONLABORAL { get; set; }
        public string SITUACIONLABORAL { get; set; }
        public DateTime? FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public DateTime? FECHARETIRO { get; set; }
        public decimal DIAS { get; set; }
        public string CODESTADOREPNOV { get; set; }
        public string ESTADOREPNOV { get; set; }
        public decimal? CODCAUSARETIRO { get; set; }
        public string CAUSARETIRO { get; set; }
        public decimal? CODNOVADICIONAL { get; set; }
        public string NOVADICIONAL { get; set; }
    }
}
