/*
 * Labor history row whose values are nearly all nullable, with a retirement check that is computed
 * from the novelty text and kept out of the mapping.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class HistoriaLaboral_MPP
    {
        public decimal CODHISTORIALABORAL { get; set; }
        public decimal CODENTIDAD { get; set; }
        public string NOVEDAD { get; set; }
        public string ACTOADMINISTRATIVO { get; set; }
        public string NUMEROACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }
        public DateTime? POSESIONFECHA { get; set; }
        public string POSESIONNUMERO { get; set; }
        public DateTime? FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public decimal? BASICO { get; set; }
        public decimal? BASICOENCARGO { get; set; }
        public decimal? NUMVINCULACION { get; set; }
        public decimal? VINCULACIONDET { get; set; }
        public decimal? CODHISTORIALABCONSOLIDADA { get; set; }
        public decimal? CODEMPLEADO { get; set; }
        public string ESNOVEDADVINCULACION { get; set; }
        public decimal? CODNOVEDAD { get; set; }
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public decimal? POSESIONCODACTOADMINISTRATIVO { get; set; }
        /// <summary>
        /// This stored string is separate from the computed EsNovedadRetiro below, and nothing here
        /// keeps the two in agreement.
        /// </summary>
        public string ESNOVEDADRETIRO { get; set; }
        public decimal? DIASAUSENCIAS { get; set; }

        /// <summary>
        /// True only when NOVEDAD equals "Retiro" exactly, case-sensitively; null gives false.
        /// </summary>
        [NotMapped]
        public bool EsNovedadRetiro { get { return NOVEDAD == "Retiro"; } }
    }
}
