/*
 * Maps the PENSIONADOREPRESENTANTE table: the identity, bank account and death-record fields of a
 * representative, linked to a NUMVINCULACION.
 */
using System;

namespace FendaNo.Modelo.Pensionado
{
    /// <summary>
    /// Modelo para la tabla PENSIONADOREPRESENTANTE
    /// </summary>
    public class PensionadoRepresentante_MPP
    {
        public decimal NUMVINCULACION { get; set; }        
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        /// <summary>
        /// All the bank fields are nullable, so a representative can be saved without an account.
        /// </summary>
        public decimal? CODDEPARTAMENTOCUENTA { get; set; }
        public decimal? CODBANCO { get; set; }
        public decimal? CODBANCOSUCURSAL { get; set; }
        public string NUMCUENTA { get; set; }
        public DateTime? FECHACREACION { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
        public string USUARIO { get; set; }

        /// <summary>
        /// FECHAFALLECIMIENTO and its document type and number are all nullable, so a
        /// representative with no death record leaves all three empty.
        /// </summary>
        public DateTime? FECHAFALLECIMIENTO { get; set; }

        public decimal? CODTIPODOCUMENTOFALLECIMIENTO { get; set; }

        public string NUMERODOCUMENTOFALLECIMIENTO { get; set; }
        public string CODCUENTATIPO { get; set; }
        public decimal? CODESTADO { get; set; }
    }
}
