/*
 * Holds one payment row with payee identity, bank account, amount, state and dates for a
 * cronograma. A second set of fields ending in REF repeats the nómina, document type, document
 * number and cronograma keys.
 */
using System;

namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Modelo de tabla PagoPensionadoEmbargo
    /// </summary>
    public class PagoPensionadoEmbargo_MFM
    {
        public string CODNOMINA { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public string NOMBRECOMPLETO { get; set; }
        public string CODTIPOCUENTA { get; set; }
        public string NUMEROCUENTA { get; set; }
        public decimal CODBANCO { get; set; }
        public decimal CODCRONOGRAMA { get; set; }
        public string ESTADO { get; set; }
        public decimal VALOR { get; set; }
        public decimal CODBANCOSUCURSAL { get; set; }
        public DateTime? FECHAASIGNACION { get; set; }
        public DateTime? FECHAREPORTADO { get; set; }
        public string RESPUESTA { get; set; }
        public DateTime? FECHAPAGO { get; set; }
        public string CODNOMINAREF { get; set; }
        /// <summary>
        /// The numeric REF keys are nullable, unlike their base fields, so a row without a
        /// reference carries null rather than 0.
        /// </summary>
        public decimal? CODTIPODOCUMENTOREF { get; set; }
        public string NUMERODOCUMENTOREF { get; set; }
        public decimal? CODCRONOGRAMAREF { get; set; }
    }
}
