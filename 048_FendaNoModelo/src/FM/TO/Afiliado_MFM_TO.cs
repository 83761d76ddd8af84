/*
 * Flat record holding identity, birth, contact, civil, disability, affiliation and protection data
 * as nullable fields. Only CODAFILIADO, CODTIPODOCUMENTO, CODTIPOAFILIADO and CODENTIDAD are
 * non-nullable decimals, and they default to 0.
 */
using System;

namespace FendaNo.Modelo.FM.TO
{
    public class Afiliado_MFM_TO
    {
        public decimal CODAFILIADO { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string? NUMERODOCUMENTO { get; set; }
        public decimal CODTIPOAFILIADO { get; set; }
        public decimal? CODAFILIADOREF { get; set; }
        /// <summary>
        /// ACTIVO, ESMIGRACION and ESPROTECCIONLABORAL are strings rather than bools, and nothing
        /// in the class limits which text they hold.
        /// </summary>
        public string? ACTIVO { get; set; }
        public DateTime? FECHANACIMIENTO { get; set; }
        public decimal? CODCIUDADNACIMIENTO { get; set; }
        public decimal? CODPARENTESCO { get; set; }
        public string? TELEFONO { get; set; }
        public string? CELULAR { get; set; }
        public string? DIRECCION { get; set; }
        public string? GRUPOSANGUINEO { get; set; }
        public decimal? CODCIUDADRESIDENCIA { get; set; }
        public string? EMAIL { get; set; }
        public string? NOMBRE1 { get; set; }
        public string? NOMBRE2 { get; set; }
        public string? APELLIDO1 { get; set; }
        public string? APELLIDO2 { get; set; }
        public decimal? CODESTADOCIVIL { get; set; }
        public string? CODSEXO { get; set; }
        public decimal? CODTIPODISCAPACIDAD { get; set; }
        public decimal? CODGRADODISCAPACIDAD { get; set; }
        public DateTime? FECHAAFILIACION { get; set; }
        public DateTime? FECHADESAFILIACION { get; set; }
        public string? ESMIGRACION { get; set; }
        public decimal CODENTIDAD { get; set; }
        public string? ESPROTECCIONLABORAL { get; set; }
        /// <summary>
        /// The protection start and end dates are both optional and are not checked against each
        /// other, so either one may be set alone.
        /// </summary>
        public DateTime? FECHAINIPROTECCIONLAB { get; set; }
        public DateTime? FECHAFINPROTECCIONLAB { get; set; }
    }
}
