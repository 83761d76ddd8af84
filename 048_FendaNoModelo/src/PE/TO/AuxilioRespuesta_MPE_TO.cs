/*
 * Holds for a CODPRESTACION a required CODPRESTACIONRESULTADO, four optional groups of code, date,
 * number and motive (ACTOADMINISTRATIVO, ACTOADMACLARATORIA, ACTOADMREVOCATORIA, ACTOADMRECURSO),
 * creation and modification audit fields, and a FOMAG result code with its observation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioRespuesta_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODPRESTACIONRESULTADO { get; set; }
        /// <summary>
        /// Every field of these four groups is nullable, so any group can be absent while others
        /// are filled.
        /// </summary>
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }
        public string NUMEROACTOADMINISTRATIVO { get; set; }
        public string MOTIVOACTOADMINISTRATIVO { get; set; }
        public decimal? CODACTOADMACLARATORIA { get; set; }
        public DateTime? FECHAACTOADMACLARATORIA { get; set; }
        public string NUMEROACTOADMACLARATORIA { get; set; }
        public string MOTIVOACTOADMACLARATORIA { get; set; }
        public decimal? CODACTOADMREVOCATORIA { get; set; }
        public DateTime? FECHAACTOADMREVOCATORIA { get; set; }
        public string NUMEROACTOADMREVOCATORIA { get; set; }
        public string MOTIVOACTOADMREVOCATORIA { get; set; }
        /// <summary>
        /// Non-nullable, so these audit dates read DateTime.MinValue when never set, not null.
        /// </summary>
        public DateTime FECHACREACION { get; set; }
        public DateTime FECHAMODIFICACION { get; set; }
        public string USUARIOCREACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
        /// <summary>
        /// Both FOMAG members are optional; PensionRespuesta_MPE_TO has the other members but not
        /// these.
        /// </summary>
        public decimal? CODRESULTADOFOMAG { get; set; }
        public string OBSERVACIONFOMAG { get; set; }
        public decimal? CODACTOADMRECURSO { get; set; }
        public DateTime? FECHAACTOADMRECURSO { get; set; }
        public string NUMEROACTOADMRECURSO { get; set; }
        public string MOTIVOACTOADMRECURSO { get; set; }
    }
}
