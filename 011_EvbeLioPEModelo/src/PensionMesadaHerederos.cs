using System;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Pensión previa de mesada a herederos de un documento, como la devuelve la acción del esquema de
    /// pensionados (AccionEsquemaPensionadosResult.PensionesMesadaHerederos).
    /// </summary>
    public class PensionMesadaHerederos
    {
        public decimal? NumVinculacion { get; set; }
        public decimal CodVinculacionTipo { get; set; }
        public string VinculacionTipo { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public string NumeroResolucion { get; set; }
        public DateTime? FechaResolucion { get; set; }
        public decimal? Identificador { get; set; }
        public DateTime? FechaStatus { get; set; }
        public DateTime? FechaEfectividad { get; set; }
    }
}
