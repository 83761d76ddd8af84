/*
 * Holds a labor-history row keyed by CODHISTORIALABORAL, with nearly every other field nullable.
 * It holds the event, dates, pay, acts and link data, and can point to a consolidated row through
 * CODHISTORIALABCONSOLIDADA.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PP.TO
{
    public class HistoriaLaboral_MPP_TO
    {
        public decimal CODHISTORIALABORAL { get; set; }

        public decimal CODENTIDAD { get; set; }

        public string NOVEDAD { get; set; }

        public string ACTOADMINISTRATIVO { get; set; }

        public string NUMEROACTOADMINISTRATIVO { get; set; }

        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }

        public DateTime? POSESIONFECHA { get; set; }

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

        public string POSESIONNUMERO { get; set; }

        /// <summary>
        /// ESNOVEDADRETIRO is a stored text flag, separate from the computed EsNovedadRetiro below;
        /// the getter reads only NOVEDAD, not this field.
        /// </summary>
        public string ESNOVEDADRETIRO { get; set; }

        public decimal? DIASAUSENCIAS { get; set; }

        /// <summary>
        /// Computed, not stored; it uses case-sensitive string equality, so a NOVEDAD of exactly
        /// "Retiro" gives true and null or other casing gives false.
        /// </summary>
        [NotMapped]
        public bool EsNovedadRetiro { get { return ((this.NOVEDAD == "Retiro")); } }
    }
}
