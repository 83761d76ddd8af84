/*
 * Holds one consolidated history row: vinculación numbers, novelty, dates, salaries,
 * administrative and posesión acts, audit fields, and request and response reasons. Members marked
 * [NotMapped] are left out of the database mapping. The retirement check is computed from NOVEDAD,
 * and the other unmapped members are extra state that callers set.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class HistoriaLabConsolidada_MPP_TO
    {
        public decimal CODHISTORIALABCONSOLIDADA { get; set; }
        public decimal CODENTIDAD { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public string ESNOVEDADVINCULACION { get; set; }
        public decimal CODESTADOHISTORIALAB { get; set; }
        public decimal CODNOVEDAD { get; set; }
        public string NOVEDAD { get; set; }
        public DateTime FECHAINI { get; set; }
        /// <summary>
        /// FECHAFIN may be null while FECHAINI cannot, so code that reads the period must handle a
        /// missing end date.
        /// </summary>
        public DateTime? FECHAFIN { get; set; }
        public decimal BASICO { get; set; }
        public decimal? BASICOENCARGO { get; set; }
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public string ACTOADMINISTRATIVO { get; set; }
        public string NUMEROACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }
        public decimal? POSESIONCODACTOADMINISTRATIVO { get; set; }
        public string POSESIONNUMERO { get; set; }
        public DateTime? POSESIONFECHA { get; set; }
        public DateTime FECHACREACION { get; set; }
        public string USUARIOCREACION { get; set; }
        public string CODCONEXIONCREACION { get; set; }
        public DateTime FECHAMODIFICACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
        public string CODCONEXIONMODIFICACION { get; set; }
        public decimal? CODMOTIVOHISTORIASOL { get; set; }
        public string OBSERVACIONSOL { get; set; }
        public decimal? CODMOTIVOHISTORIARES { get; set; }
        public string OBSERVACIONRES { get; set; }
        public decimal? DIASAUSENCIAS { get; set; }

        /// <summary>
        /// True only when NOVEDAD is exactly "Retiro". The comparison is ordinal and
        /// case-sensitive, so "RETIRO", a value with surrounding spaces, or a null NOVEDAD all give
        /// false.
        /// </summary>
        [NotMapped]
        public bool EsNovedadRetiro
        {
            get
            {
                return NOVEDAD == "Retiro";
            }
        }
        /// <summary>
        /// Callers set these; they are not loaded from the row, so on a new instance they stay
        /// false or null.
        /// </summary>
        [NotMapped]
        public bool EsFondoPrivado { get; set; }
        [NotMapped]
        public decimal? CodPensionFondoPrivado { get; set; }
        [NotMapped]
        public decimal? CodFondoPrivado { get; set; }
        [NotMapped]
        public decimal? Semanas { get; set; }
    }
}
