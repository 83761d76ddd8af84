/*
 * Flat record with a resolution number, act date, pension and vinculación types, status,
 * effectividad and mesada values, dates and reference codes.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class PensionReconocidaPensionado
    {
        public string NumeroResolucion { get; set; }
        public DateTime? FechaActo { get; set; }
        public string TipoPension { get; set; }
        /// <summary>
        /// Every numeric and date member is nullable, so an absent value is null, not 0 or
        /// DateTime.MinValue.
        /// </summary>
        public decimal? ValorStatus { get; set; }
        public decimal? ValorEfectividad { get; set; }
        public decimal? ValorMesada { get; set; }
        public decimal? NumeroMesadas { get; set; }
        public string TipoVinculacion { get; set; }
        public DateTime? FechaStatus { get; set; }
        public DateTime? FechaEfectividad { get; set; }
        public DateTime? FechaIngresoNomina { get; set; }
        public decimal? IdentificadorRef { get; set; }
        public decimal? NumVinculacionRef { get; set; }
        public decimal? CodPension { get; set; }
    }
}
