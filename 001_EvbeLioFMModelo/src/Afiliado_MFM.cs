/*
 * Holds the full set of columns for one person record: decimal codes, string flags and many
 * optional dates, with no logic of its own. No property carries a validation attribute, so
 * required versus optional shows only in nullable versus plain types.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.FM.Modelo
{
    public class Afiliado_MFM
    {
        public decimal CODAFILIADO { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public decimal CODTIPOAFILIADO { get; set; }
        public Nullable<decimal> CODAFILIADOREF { get; set; }
        public string ACTIVO { get; set; }
        /// <summary>
        /// The Nullable dates and codes default to null, but plain decimals such as CODTIPOAFILIADO
        /// and CODENTIDAD default to 0, so an unset code cannot be told apart from a real 0.
        /// </summary>
        public Nullable<System.DateTime> FECHANACIMIENTO { get; set; }
        public Nullable<decimal> CODCIUDADNACIMIENTO { get; set; }
        public Nullable<decimal> CODPARENTESCO { get; set; }
        public string TELEFONO { get; set; }
        public string CELULAR { get; set; }
        public string DIRECCION { get; set; }
        public string GRUPOSANGUINEO { get; set; }
        public Nullable<decimal> CODCIUDADRESIDENCIA { get; set; }
        public string EMAIL { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public Nullable<decimal> CODESTADOCIVIL { get; set; }
        /// <summary>
        /// CODSEXO is a string while the other codes are decimals, so comparisons on it must use
        /// string values.
        /// </summary>
        public string CODSEXO { get; set; }
        public Nullable<decimal> CODTIPODISCAPACIDAD { get; set; }
        public Nullable<decimal> CODGRADODISCAPACIDAD { get; set; }
        public Nullable<System.DateTime> FECHAAFILIACION { get; set; }
        public Nullable<System.DateTime> FECHADESAFILIACION { get; set; }
        public string ESMIGRACION { get; set; }
        public decimal CODENTIDAD { get; set; }
        public string ESPROTECCIONLABORAL { get; set; }
        /// <summary>
        /// FECHAINIPROTECCIONLAB and FECHAFINPROTECCIONLAB are both optional and unchecked; nothing
        /// here orders them or ties them to ESPROTECCIONLABORAL.
        /// </summary>
        public Nullable<System.DateTime> FECHAINIPROTECCIONLAB { get; set; }
        public Nullable<System.DateTime> FECHAFINPROTECCIONLAB { get; set; }
        public Nullable<System.DateTime> FECHANOVEMBARGOELIMINADA { get; set; }
        public Nullable<decimal> CODTIPOAFILIADOANT { get; set; }
        public Nullable<System.DateTime> FECHACAMBIOTIPOAFI { get; set; }
    }
}
