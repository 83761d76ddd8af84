/*
 * Flat affiliate record with upper-case names in the style of table columns, covering identity,
 * contact, birth and residence, disability, affiliation and labour protection dates. It is
 * declared partial, AfiliadoJoin_MFM derives from it, and the validation request and response
 * types carry it.
 */
using System;

namespace FendaNo.Modelo.FM
{
    public partial class Afiliado_MFM
    {
        public decimal CODAFILIADO { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public decimal CODTIPOAFILIADO { get; set; }
        /// <summary>
        /// Nullable, unlike CODAFILIADO, so a record may carry no value here.
        /// </summary>
        public Nullable<decimal> CODAFILIADOREF { get; set; }
        /// <summary>
        /// ACTIVO, ESMIGRACION and ESPROTECCIONLABORAL are strings, not bools, so checks on them
        /// are text comparisons.
        /// </summary>
        public string ACTIVO { get; set; }
        public Nullable<DateTime> FECHANACIMIENTO { get; set; }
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
        /// CODSEXO is a string code, while most other COD fields are decimals.
        /// </summary>
        public string CODSEXO { get; set; }
        public Nullable<decimal> CODTIPODISCAPACIDAD { get; set; }
        public Nullable<decimal> CODGRADODISCAPACIDAD { get; set; }
        public Nullable<DateTime> FECHAAFILIACION { get; set; }
        public Nullable<DateTime> FECHADESAFILIACION { get; set; }
        public string ESMIGRACION { get; set; }
        public decimal CODENTIDAD { get; set; }
        public string ESPROTECCIONLABORAL { get; set; }
        /// <summary>
        /// Both protection dates are nullable and independent; nothing here keeps the end after the
        /// start.
        /// </summary>
        public Nullable<DateTime> FECHAINIPROTECCIONLAB { get; set; }
        public Nullable<DateTime> FECHAFINPROTECCIONLAB { get; set; }
        public Nullable<DateTime> FECHANOVEMBARGOELIMINADA { get; set; }
        public Nullable<decimal> CODTIPOAFILIADOANT { get; set; }
        public Nullable<DateTime> FECHACAMBIOTIPOAFI { get; set; }
    }
}
