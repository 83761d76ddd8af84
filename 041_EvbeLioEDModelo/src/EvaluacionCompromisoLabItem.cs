/*
 * One compromiso row under a CodConcertacion tied to a CodMeta, with a non-nullable decimal Peso
 * that defaults to 0, an optional Orden, an Estado text and nullable create, modify and delete
 * stamps.
 */
using System;

namespace EvbeLio.ED.Modelo
{
    public class EvaluacionCompromisoLabItem
    {
        public decimal CodCompromisoLab { get; set; }
        public decimal CodConcertacion { get; set; }
        public decimal CodMeta { get; set; }
        public string Compromiso { get; set; }
        public decimal Peso { get; set; }
        public decimal? Orden { get; set; }
        public string Estado { get; set; }
        public DateTime? FechaCrea { get; set; }
        public string UsuarioCrea { get; set; }
        public DateTime? FechaModif { get; set; }
        public string UsuarioModif { get; set; }
        public DateTime? FechaElimina { get; set; }
        public string UsuarioElimina { get; set; }
    }
}
