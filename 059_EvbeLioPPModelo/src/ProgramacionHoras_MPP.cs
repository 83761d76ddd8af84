/*
 * Storage shape for an hours schedule header: period dates, responsible employee, state code,
 * reporting, rejection and notification dates. One unmapped state description rides along.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class ProgramacionHoras_MPP
    {
        public decimal CODPROGRAMACION { get; set; }
 
        public string PROGRAMACION { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        public decimal? CODEMPLEADORESPONSABLE { get; set; }
        public DateTime FECHACREACION { get; set; }
        public DateTime? FECHAULTIMAACTUALIZACION { get; set; }
        public decimal CODESTADOPROGRAMACIONHORAS { get; set; }
        public DateTime? FECHAREPORTE { get; set; }
        public string OBSERVACION { get; set; }
        public string MOTIVORECHAZO { get; set; }
        public DateTime? FECHARECHAZO { get; set; }
        public DateTime? FECHANOTIFICACION { get; set; }

        /// <summary>
        /// NotMapped, so this state text is held in memory only next to the stored
        /// CODESTADOPROGRAMACIONHORAS code.
        /// </summary>
        [NotMapped]
        public string ESTADOPROGRAMACIONHORAS { get; set; }
    }
}
