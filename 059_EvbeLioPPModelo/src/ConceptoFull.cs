/*
 * Plain data holder for a concept over a date range, with its value and code kept as strings.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class ConceptoFull
    {
        public DateTime FechaDesde { get; set; }
        public DateTime FechaHasta { get; set; }
        public string Valor { get; set; }
        public string CodConcepto { get; set; }
        public string Concepto { get; set; }
        public string TipoConcepto { get; set; }
    }
}
