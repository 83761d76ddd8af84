/*
 * Uppercase monthly payment row carrying CODNOVEDAD, CODEMPLEADO, CODENTIDAD and CONSECUTIVO, with
 * cotizante and padre cotizante documents, payment data and devolución details.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    public class MensualidadPago_MFM
    {
        public decimal CODNOVEDAD { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal CODENTIDAD { get; set; }
        public decimal CONSECUTIVO { get; set; }
        /// <summary>
        /// PERIODOPAGO is a string, not a date, as it is in DocumentoNovMensPago_MFM.
        /// </summary>
        public string PERIODOPAGO { get; set; }
        public decimal CODMEDIOPAGO { get; set; }
        public decimal CODTIPODOCUMENTOCOT { get; set; }
        public string NUMERODOCUMENTOCOT { get; set; }
        public decimal CODTIPODOCUMENTOPADRECOT { get; set; }
        public string NUMERODOCUMENTOPADRECOT { get; set; }
        public string CODCUPONPAGO { get; set; }
        /// <summary>
        /// Non-nullable, so an unset FECHAPAGO reads as DateTime.MinValue.
        /// </summary>
        public DateTime FECHAPAGO { get; set; }
        public decimal VALORPAGADO { get; set; }
        public string NOMBREPADRECOTIZANTE { get; set; }
        /// <summary>
        /// Nullable, like CODMOTIVODEVOLUCION; both stay null until a value is assigned.
        /// </summary>
        public decimal? CODESTADOPAGO { get; set; }
        public string OBSERVACIONDEVOLUCION { get; set; } 
        public decimal? CODMOTIVODEVOLUCION { get; set; }
    }
}
