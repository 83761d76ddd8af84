/*
 * Holds one result row of mostly optional codes and strings. FechaPago, Valor and CodNovedad are
 * non-nullable, so in an unfilled row they read DateTime.MinValue and 0 rather than null.
 */
using System;

namespace EvbeLio.FM.Modelo
{
    public class FiltroHistorialItem
    {
        public decimal? Consecutivo { get; set; }
        public string MedioPago { get; set; }
        public decimal? CodTipoDocCot { get; set; }
        public string NumeroDocCot { get; set; }
        public string NombreCot { get; set; }
        /// <summary>
        /// The PadreCot fields keep a name in four separate parts, while NombreCot and
        /// NombreCompletoPC hold single strings; nothing here builds one form from the other.
        /// </summary>
        public decimal? CodTipoDocPadreCot { get; set; }
        public string NumeroDocPadreCot { get; set; }
        public string Nombre1PadreCot { get; set; }
        public string Nombre2PadreCot { get; set; }
        public string Apellido1PadreCot { get; set; }
        public string Apellido2PadreCot { get; set; }
        public string CodCuponPago { get; set; }
        public DateTime FechaPago { get; set; }
        public decimal Valor { get; set; }
        public string NombreCompletoPC { get; set; }
        public decimal? CodEntidad { get; set; }
        public string Entidad { get; set; }
        public string PeriodoPago { get; set; }
        public string TipoDocPC { get; set; }
        public string TipoPago { get; set; }
        public decimal CodNovedad  { get; set; }
        public decimal? CodEstado { get; set; }
        public string Estado { get; set; }
    }
}
