/*
 * Retirement input for one vinculación: date, cause code, document type, FechaAA and NumeroAA, and
 * notes.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class PensionadoRetiro_M
    {
        /// <summary>
        /// Only NumVinculacion is non-nullable; every other field may be left null.
        /// </summary>
        public decimal NumVinculacion { get; set; }
        public DateTime? FechaRetiro { get; set; }
        public decimal? CodCausalRetiro { get; set; }
        public decimal? CodTipoDocumento { get; set; }
        public DateTime? FechaAA { get; set; }
        public decimal? NumeroAA { get; set; }
        public string Observaciones { get; set; }
    }
}
