/*
 * Carries one beneficiary row for a CODPRESTACION. It has the same name, document, kinship,
 * contact, percentage and RPTE-prefixed fields as PensionBeneficiario_TO, plus payment data: a
 * reference percentage, ESPREVIO and MENSAJEPAGO strings, and a bank, an account type and an
 * account number.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionOTBeneficiario_TO
    {
        public decimal CODPRESTACIONOTBENEFICIARIO { get; set; }
        public decimal CODPRESTACION { get; set; }
        /// <summary>
        /// Kept separately from the name parts; no composition happens in this class.
        /// </summary>
        public string NOMBRECOMPLETO { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public decimal CODPARENTESCO { get; set; }
        public DateTime? FECHANACIMIENTO { get; set; }
        public decimal? EDAD { get; set; }
        public string DIRECCION { get; set; }
        public decimal? PORCENTAJEPAGO { get; set; }
        /// <summary>
        /// A second nullable percentage beside PORCENTAJEPAGO; nothing here compares or copies the
        /// two.
        /// </summary>
        public decimal? PORCENTAJEPAGOREF { get; set; }
        public string EMAIL { get; set; }
        public string TELEFONO { get; set; }
        public decimal? CODCIUDAD { get; set; }
        public string TIENEDISCAPACIDAD { get; set; }
        public decimal? PORCENTAJEINVALIDEZ { get; set; }
        public decimal? RPTECODTIPODOCUMENTO { get; set; }
        public string RPTENUMDOCUMENTO { get; set; }
        public string RPTENOMBRECOMPLETO { get; set; }
        public string RPTEAPELLIDO1 { get; set; }
        public string RPTEAPELLIDO2 { get; set; }
        public string RPTENOMBRE1 { get; set; }
        public string RPTENOMBRE2 { get; set; }
        public string RPTEDIRECCION { get; set; }
        public decimal? RPTECODCIUDAD { get; set; }
        public string RPTETELEFONO { get; set; }
        public string RPTEEMAIL { get; set; }
        public string RPTERELACION { get; set; }
        public string SUSPENDIDO { get; set; }
        public string ESPREVIO { get; set; }
        public string MENSAJEPAGO { get; set; }
        /// <summary>
        /// All three bank fields are optional: CODBANCO is nullable, and the two account values are
        /// strings that may be null.
        /// </summary>
        public decimal? CODBANCO { get; set; }
        public string CODCUENTATIPO { get; set; }
        public string NUMCUENTA { get; set; }
        public decimal? RPTENUMTARJETAPROFESIONAL { get; set; }
    }
}
