/*
 * One competencia row under a CodConcertacion, linked to a CodAtributo, with an optional Orden, an
 * Estado text and create, modify and delete stamps whose nullable dates stay null until set.
 */
using System;

namespace EvbeLio.ED.Modelo
{
    public class EvaluacionCompetenciaCompItem
    {
        public decimal CodCompetencia { get; set; }
        public decimal CodConcertacion { get; set; }
        public decimal CodAtributo { get; set; }
        public decimal? Orden { get; set; }
        public string Observacion { get; set; }
        public string Estado { get; set; }
        public DateTime? FechaCrea { get; set; }
        public string UsuarioCrea { get; set; }
        public DateTime? FechaModif { get; set; }
        public string UsuarioModif { get; set; }
        public DateTime? FechaElimina { get; set; }
        public string UsuarioElimina { get; set; }
    }
}
