/*
 * Holds one concept value with its dates, classification, schema, cost centre, priority and
 * process, using PascalCase names.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class LiquidacionConcepto
    {
        public string CodConcepto { get; set; }
        public string TipoConcepto { get; set; }
        public string ClaseConcepto { get; set; }
        /// <summary>
        /// Both dates are non-nullable, so unset ones read as DateTime.MinValue.
        /// </summary>
        public DateTime Fecha { get; set; }
        public DateTime FechaIni { get; set; }
        public decimal Valor { get; set; }
        public decimal CodEsquema { get; set; }
        public string CodCentroCosto { get; set; }
        public decimal PrioridadDescuento { get; set; }
        public decimal CodProceso { get; set; }
    }
}
