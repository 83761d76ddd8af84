/*
 * Flat record of the response for one CODPRESTACION. It holds a result code and four parallel
 * groups of code, date, number and motive, one for each kind of administrative act. It also keeps
 * creation and modification audit data and a FOMAG result code with its observation.
 */
using Microsoft.AspNetCore.Http;
using System;

namespace FendaNo.Modelo.PE
{
    public class PresOTRespuesta_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODPRESTACIONRESULTADO { get; set; }
        /// <summary>
        /// Every member of each act group is nullable or a string, so any group can be wholly
        /// absent while the others are filled.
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
        /// The creation and modification dates are non-nullable and read DateTime.MinValue when
        /// unset.
        /// </summary>
        public DateTime FECHACREACION { get; set; }
        public DateTime FECHAMODIFICACION { get; set; }
        public string USUARIOCREACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
        public decimal? CODACTOADMRECURSO { get; set; }
        public DateTime? FECHAACTOADMRECURSO { get; set; }
        public string NUMEROACTOADMRECURSO { get; set; }
        public string MOTIVOACTOADMRECURSO { get; set; }
        /// <summary>
        /// The GALBEDEX result code may be absent.
        /// </summary>
        public decimal? CODRESULTADOFOMAG { get; set; }
        public string OBSERVACIONFOMAG { get; set; }
    }
}
