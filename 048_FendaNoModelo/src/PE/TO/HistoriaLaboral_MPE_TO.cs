/*
 * Defines two records: a minimal code-and-name pair for an employee, and a history row tied to a
 * CODPRESTACIONECONOMICA and entity. The history row repeats fields of the consolidated history
 * record and carries a nullable CODHISTORIALABCONSOLIDADA.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class EmpleadoBasico_M_TO
    {
        public decimal CODEMPLEADO { get; set; }
        public string EMPLEADO { get; set; }
    }

    /// <summary>
    /// Unlike in the consolidated record, the dates, BASICO and CODEMPLEADO are nullable here, so
    /// copying values between the two needs null handling.
    /// </summary>
    public class HistoriaLaboral_MPE_TO
    {
        public decimal CODHISTORIALABORAL { get; set; }
        public decimal CODPRESTACIONECONOMICA { get; set; }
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
        public decimal? DIASAUSENCIAS { get; set; }

        /// <summary>
        /// Uses the same exact, case-sensitive match on NOVEDAD as the consolidated record; a null
        /// NOVEDAD gives false.
        /// </summary>
        [NotMapped]
        public bool EsNovedadRetiro
        {
            get
            {
                return NOVEDAD == "Retiro";
            }
        }
    }
}
