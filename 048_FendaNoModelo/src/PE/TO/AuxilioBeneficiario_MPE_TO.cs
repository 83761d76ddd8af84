/*
 * Carries one beneficiary of a benefit, joined to it by CODPRESTACION. It holds that person's
 * identity, birth date, PARENTESCO code, bank and payment data, payment state and CRONOGRAMA,
 * followed by a second group of identity and payment data prefixed RPTE. It has only properties
 * and does no validation, so callers must fill and check the values themselves.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioBeneficiario_MPE_TO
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
        /// FECHANACIMIENTO and CODPARENTESCO are not nullable, so an object built without them
        /// holds DateTime.MinValue and 0 rather than null.
        /// </summary>
        public DateTime FECHANACIMIENTO { get; set; }
        public decimal? EDAD { get; set; }
        public decimal CODPARENTESCO { get; set; }
        public decimal? CODBANCO { get; set; }
        public decimal? CODTIPOPAGO { get; set; }
        public string CODCUENTATIPO { get; set; }
        public string NUMEROCUENTA { get; set; }
        public decimal? PORCENTAJEPAGO { get; set; }
        /// <summary>
        /// The RPTE-prefixed fields repeat the document, name, address, contact and bank fields
        /// once more. Each is nullable or a string, so it can stay unset when that group does not
        /// apply.
        /// </summary>
        public decimal? RPTECODTIPODOCUMENTO { get; set; }
        public string RPTENUMDOCUMENTO { get; set; }
        public string RPTENOMBRECOMPLETO { get; set; }
        public string RPTEAPELLIDO1 { get; set; }
        public string RPTEAPELLIDO2 { get; set; }
        public string RPTENOMBRE1 { get; set; }
        public string RPTENOMBRE2 { get; set; }
        public string RPTENUMTARJETAPROFESIONAL { get; set; }
        public string RPTERELACION { get; set; }
        public string RPTEDIRECCION { get; set; }
        public decimal? RPTECODCIUDAD { get; set; }
        public string RPTETELEFONO { get; set; }
        public string RPTEEMAIL { get; set; }
        public decimal? RPTECODBANCO { get; set; }
        public decimal? RPTECODTIPOPAGO { get; set; }
        public string RPTECODCUENTATIPO { get; set; }
        public string RPTENUMEROCUENTA { get; set; }
        public string CRONOGRAMA { get; set; }
        public string MENSAJEPAGO { get; set; }
        public decimal? CODESTADOPAGO { get; set; }
        public DateTime? FECHAESTADO { get; set; }
        public string ULTIMAINCONSISTENCIA { get; set; }
        public string NOTIENEDERECHO { get; set; }
    }
}
