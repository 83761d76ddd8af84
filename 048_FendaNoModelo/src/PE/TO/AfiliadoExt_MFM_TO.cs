/*
 * Holds one affiliate record: identity document, birth, contact, name parts, civil and disability
 * codes and affiliation dates. It has the same properties as Afiliado_MPE_TO plus CONSECUTIVO.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class AfiliadoExt_MFM_TO
    {
        public decimal CODAFILIADO { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public decimal CODTIPOAFILIADO { get; set; }
        /// <summary>
        /// Nullable, unlike the CODAFILIADO key, so a record can exist with no reference value.
        /// </summary>
        public decimal? CODAFILIADOREF { get; set; }
        /// <summary>
        /// ACTIVO and ESMIGRACION are strings rather than bools, so checks on them compare text.
        /// </summary>
        public string ACTIVO { get; set; }
        public DateTime? FECHANACIMIENTO { get; set; }
        public decimal? CODCIUDADNACIMIENTO { get; set; }
        public decimal? CODPARENTESCO { get; set; }
        public string TELEFONO { get; set; }
        public string CELULAR { get; set; }
        public string DIRECCION { get; set; }
        public string GRUPOSANGUINEO { get; set; }
        public decimal? CODCIUDADRESIDENCIA { get; set; }
        public string EMAIL { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public decimal? CODESTADOCIVIL { get; set; }
        public string CODSEXO { get; set; }
        public decimal? CODTIPODISCAPACIDAD { get; set; }
        public decimal? CODGRADODISCAPACIDAD { get; set; }
        public DateTime? FECHAAFILIACION { get; set; }
        public DateTime? FECHADESAFILIACION { get; set; }
        public string ESMIGRACION { get; set; }
        public decimal CODENTIDAD { get; set; }
        /// <summary>
        /// CONSECUTIVO is non-nullable, so an unset value reads as 0.
        /// </summary>
        public decimal CONSECUTIVO { get; set; }
    }
}
