/*
 * Employment history entry for an economic benefit. It holds the novelty text, administrative act
 * and possession data, start and end dates, basic salary amounts, linkage numbers and absence
 * days. The read-only EsNovedadRetiro property is derived from NOVEDAD and excluded from mapping
 * by NotMapped.
 */
using FendaNo.Modelo.Particular.PE;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.Particular.PE
{
    public class HistoriaLaboral_MPE
    {
        /// <summary>
        /// The three identifying decimals are explicitly 0, which is their default value anyway.
        /// </summary>
        public decimal CODHISTORIALABORAL { get; set; } = 0;
        public decimal CODPRESTACIONECONOMICA { get; set; } = 0;
        public decimal CODENTIDAD { get; set; } = 0;
        public string NOVEDAD { get; set; } = null!;
        public string? ACTOADMINISTRATIVO { get; set; }
        public string? NUMEROACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }
        public DateTime? POSESIONFECHA { get; set; }
        public DateTime? FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        /// <summary>
        /// BASICO, BASICOENCARGO, NUMVINCULACION, VINCULACIONDET and DIASAUSENCIAS are nullable but
        /// start at 0. CODEMPLEADO, CODNOVEDAD and the act codes start as null.
        /// </summary>
        public decimal? BASICO { get; set; } = 0;
        public decimal? BASICOENCARGO { get; set; } = 0;
        public decimal? NUMVINCULACION { get; set; } = 0;
        public decimal? VINCULACIONDET { get; set; } = 0;
        public string? ESNOVEDADVINCULACION { get; set; }

        public decimal? CODEMPLEADO { get; set; } 

        public decimal? CODNOVEDAD { get; set; }
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public decimal? POSESIONCODACTOADMINISTRATIVO { get; set; } 
        public string? POSESIONNUMERO { get; set; }
        public decimal? DIASAUSENCIAS { get; set; } = 0;

        // Propiedad calculada para identificar si es una novedad de retiro
        [NotMapped]
        public bool EsNovedadRetiro
        {
            // Uses ordinal, case-sensitive string equality. Only the exact text Retiro gives true.
            // A null NOVEDAD, "retiro" or " Retiro " all give false.
            get
            {
                return this.NOVEDAD == "Retiro";
            }
        }
    }
}
