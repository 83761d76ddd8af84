/*
 * Holds one consolidated labor-history row for an employee, entity and link. It records the event,
 * its date range and base pay, the administrative and possession acts, and audit fields naming who
 * created or changed the row and through which connection code. It also keeps request and response
 * reasons with notes and absence days. Two small types sit alongside it: an employee code with one
 * display string, and a pair of optional dates.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PP.TO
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

        /// <summary>
        /// FECHAINI is required and FECHAFIN is optional, so an open-ended period has no end date.
        /// </summary>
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
        /// EsNovedadRetiro is read-only and NotMapped, so it is computed, not stored. It uses C#
        /// string equality, which is exact and case-sensitive: "Retiro" gives true, while "retiro"
        /// or a null NOVEDAD gives false.
        /// </summary>
        [NotMapped]
        public bool EsNovedadRetiro { get { return ((this.NOVEDAD == "Retiro")); } }

    }


    /// <summary>
    /// Minimal employee projection: the key and a single display string.
    /// </summary>
    public class EmpleadoBasico_M_TO
    {
        public decimal CODEMPLEADO { get; set; }
        public string EMPLEADO { get; set; }
    }

    /// <summary>
    /// Both ends are nullable, so a period may lack a start, an end, or both.
    /// </summary>
    public class VinculacionDetAusencia_TO
    {
        public DateTime? FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
    }
}
