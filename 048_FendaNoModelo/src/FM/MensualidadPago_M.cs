/*
 * Mixed-case form of a monthly payment row, close to MensualidadPago_MFM but with an Entidad name
 * and Fase added and no devolución fields.
 */
using System;

namespace FendaNo.Modelo.FM
{
    public class MensualidadPago_M
    {
        public decimal CodNovedad { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
        public decimal Consecutivo { get; set; }
        public string PeriodoPago { get; set; }
        public decimal CodMedioPago { get; set; }
        public decimal CodTipoDocumentoCot { get; set; }
        public string NumeroDocumentoCot { get; set; }
        public decimal CodTipoDocumentoPadreCot { get; set; }
        public string NumeroDocumentoPadreCot { get; set; }
        /// <summary>
        /// CodCuponPago is a string despite its Cod prefix.
        /// </summary>
        public string CodCuponPago { get; set; }
        /// <summary>
        /// Spelled FechaPAgo, so any code that matches members by name must use this exact casing.
        /// </summary>
        public DateTime FechaPAgo { get; set; }
        public decimal ValorPagado { get; set; }
        public string NombrePadreCotizante { get; set; }
        /// <summary>
        /// Only CodEstadoPago is nullable; the other decimals default to zero when unset.
        /// </summary>
        public decimal? CodEstadoPago { get; set; } 
        public decimal Fase { get; set; }
    }
}
