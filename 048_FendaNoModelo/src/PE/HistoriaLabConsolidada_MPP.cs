/*
 * Holds one consolidated history row and adds [NotMapped] members that Entity Framework leaves out
 * of the mapping: one flag computed from NOVEDAD and four settable values kept only in memory. The
 * mapped part requires the start date, the basic amount and the audit fields. The end date, acting
 * basic amount, act and possession details, reason codes and absence days may be null.
 */
using FendaNo.Comun;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE
{
    public class HistoriaLabConsolidada_MPP
    {
        public decimal CODHISTORIALABCONSOLIDADA { get; set;}
        public decimal CODENTIDAD { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public string ESNOVEDADVINCULACION { get; set; }
        public decimal CODESTADOHISTORIALAB { get; set; }
        public decimal CODNOVEDAD { get; set; }
        public string NOVEDAD { get; set; }
        public DateTime FECHAINI { get; set; }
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
        /// True only when NOVEDAD equals "Retiro" exactly under ordinal, case-sensitive comparison,
        /// so "retiro" or "Retiro " give false, and a null NOVEDAD gives false without throwing.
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
        /// These values are not read from or written to the database, so after a query they stay
        /// false or null until code fills them.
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
