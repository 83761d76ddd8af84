/*
 * Holds one beneficiary of an auxilio prestación in a single flat record. It keeps identity,
 * relationship and payment-account data. A parallel RPTE-prefixed block holds the same identity,
 * contact and account data for a second person. After these come the payment-schedule and
 * payment-state fields, and RNEC query fields. All members are auto-properties; nothing checks
 * that the fields agree with each other.
 */
namespace FendaNo.Modelo.PE
{
    using System;

    /// <summary>
    /// Esta clase modela las propiedades del request y response en el proceso del beneficiario del auxilio.
    /// </summary>
    public class AuxilioBeneficiario_MPE
    {
        public decimal CODAUXILIOBENEFICIARIO { get; set; }
        public decimal CODPRESTACION { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public string NOMBRECOMPLETO { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        /// <summary>
        /// FECHANACIMIENTO is non-nullable and defaults to DateTime.MinValue, while EDAD is
        /// nullable. The age is therefore stored separately and is not computed from the birth date
        /// here.
        /// </summary>
        public DateTime FECHANACIMIENTO { get; set; }
        public Nullable<decimal> EDAD { get; set; }
        public decimal CODPARENTESCO { get; set; }
        /// <summary>
        /// Bank, payment type and payment percentage are nullable, so a beneficiary can be recorded
        /// before payment data is known.
        /// </summary>
        public Nullable<decimal> CODBANCO { get; set; }
        public Nullable<decimal> CODTIPOPAGO { get; set; }
        public string CODCUENTATIPO { get; set; }
        public string NUMEROCUENTA { get; set; }
        public Nullable<decimal> PORCENTAJEPAGO { get; set; }
        /// <summary>
        /// The RPTE fields mirror the beneficiary's own identity and account fields. Every one of
        /// them is a string or nullable, so the whole block can stay empty.
        /// </summary>
        public Nullable<decimal> RPTECODTIPODOCUMENTO { get; set; }
        public string RPTENUMDOCUMENTO { get; set; }
        public string RPTENOMBRECOMPLETO { get; set; }
        public string RPTEAPELLIDO1 { get; set; }
        public string RPTEAPELLIDO2 { get; set; }
        public string RPTENOMBRE1 { get; set; }
        public string RPTENOMBRE2 { get; set; }
        public string RPTENUMTARJETAPROFESIONAL { get; set; }
        public string RPTERELACION { get; set; }
        public string RPTEDIRECCION { get; set; }
        public Nullable<decimal> RPTECODCIUDAD { get; set; }
        public string RPTETELEFONO { get; set; }
        public string RPTEEMAIL { get; set; }
        public Nullable<decimal> RPTECODBANCO { get; set; }
        public Nullable<decimal> RPTECODTIPOPAGO { get; set; }
        public string RPTECODCUENTATIPO { get; set; }
        public string RPTENUMEROCUENTA { get; set; }
        public string CRONOGRAMA { get; set; }
        public string MENSAJEPAGO { get; set; }
        /// <summary>
        /// CODESTADOPAGO and FECHAESTADO are both nullable, so a payment state can be missing along
        /// with its date.
        /// </summary>
        public Nullable<decimal> CODESTADOPAGO { get; set; }
        public Nullable<DateTime> FECHAESTADO { get; set; }
        public string ULTIMAINCONSISTENCIA { get; set; }
        public string NOTIENEDERECHO { get; set; }
        public string CONSULTA_RNEC { get; set; }
        /// <summary>
        /// CONSULTA_RNEC is text, while its state code and date are nullable and may be unset even
        /// when the text has a value.
        /// </summary>
        public Nullable<decimal> CODESTADODOC_RNEC { get; set; }
        public Nullable<DateTime> FECHA_RNEC { get; set; }
        public string SUSPENDIDO { get; set; }   
    }
}
