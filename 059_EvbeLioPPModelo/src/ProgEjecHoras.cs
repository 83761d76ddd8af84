/*
 * Carries one scheduled-hours detail with full start and end date-times and the hours. It adds
 * optional distribution, work day, normative schedule and sub-type codes, a concept, execution
 * state, confirmation and rejection data, reprogramming origin, frequency and a cut-off date.
 */
using System;


namespace EvbeLio.PP.Modelo
{
    // equivale al modelo ProgramacionHoras pero usado para extender el modelo y manejar fechas
    public class ProgEjecHoras
    {
        public decimal CODPROGRAMACION { get; set; }
        public decimal CODPROGRAMACIONDET { get; set; }
        public decimal? CODDISTRIBUCIOBOLSAHORA { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        /// <summary>
        /// Both ends are non-nullable DateTime, so they read DateTime.MinValue when not filled.
        /// </summary>
        public DateTime FECHAHORAINI { get; set; }
        public DateTime FECHAHORAFIN { get; set; }
        public decimal HORAS { get; set; }
        public decimal? CODJORNADALABORAL  { get; set; }
        public decimal? CODHORARIONORMATIVO { get; set; } 
        public decimal? CODSUBTIPOHORA { get; set; }
        public string CODCONCEPTO { get; set; }
        public decimal CODESTADOEJECUCIONHORA { get; set; }
        public DateTime FECHAULTIMAACTUALIZACION { get; set; }
        public string CONFIRMACIONREGISTRO { get; set; }
        public DateTime? FECHACONFIRMACION { get; set; }
        public string OBSERVACIONRECHAZO { get; set; }
        /// <summary>
        /// ESREPROGRAMACION is a text flag. The origin programación and detail codes that follow
        /// are nullable and stay null when not set.
        /// </summary>
        public string ESREPROGRAMACION { get; set; }
        public decimal? CODPROGRAMACIONORIGEN { get; set; }
        public decimal? CODPROGRAMACIONDETORIGEN { get; set; }
        public decimal CODFRECUENCIA { get; set; }
        public DateTime FECHACORTE { get; set; }
    }
}
