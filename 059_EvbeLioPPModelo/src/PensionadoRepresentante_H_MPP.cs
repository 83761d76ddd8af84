/*
 * Representative row identified by NUMVINCULACION and CONSECUTIVO, with identity, bank account,
 * creation and change dates, user and death data.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class PensionadoRepresentante_H_MPP
    {
        public decimal NUMVINCULACION { get; set; }
        public decimal CONSECUTIVO { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        /// <summary>
        /// All bank fields are nullable, so a row may carry no account at all.
        /// </summary>
        public decimal? CODDEPARTAMENTOCUENTA { get; set; }
        public decimal? CODBANCO { get; set; }
        public decimal? CODBANCOSUCURSAL { get; set; }
        public string NUMCUENTA { get; set; }
        public DateTime? FECHACREACION { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
        public string USUARIO { get; set; }
        /// <summary>
        /// Death date plus the document type and number tied to it; all three may be null.
        /// </summary>
        public DateTime? FECHAFALLECIMIENTO { get; set; }
        public decimal? CODTIPODOCUMENTOFALLECIMIENTO { get; set; }
        public string NUMERODOCUMENTOFALLECIMIENTO { get; set; }
        public string CODCUENTATIPO { get; set; }
    }
}
