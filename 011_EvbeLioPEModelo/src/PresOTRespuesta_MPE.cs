/*
 * Holds the response recorded for one benefit: a result code and four act groups (main,
 * clarifying, revoking and recurso), each with code, date, number and reason. It also carries a
 * FOMAG result code and observation, plus creation and modification user and date stamps.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    public class PresOTRespuesta_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODPRESTACIONRESULTADO { get; set; }
        /// <summary>
        /// Every act group uses nullable code and date, so a response may carry any subset of acts
        /// or none.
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
        /// The audit dates are non-nullable DateTime, so an unset one reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime FECHACREACION { get; set; }
        public DateTime FECHAMODIFICACION { get; set; }
        public string USUARIOCREACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
        /// <summary>
        /// The recurso group sits after the audit fields but follows the same code, date, number
        /// and reason pattern.
        /// </summary>
        public decimal? CODACTOADMRECURSO { get; set; }
        public DateTime? FECHAACTOADMRECURSO { get; set; }
        public string NUMEROACTOADMRECURSO { get; set; }
        public string MOTIVOACTOADMRECURSO { get; set; }
        public decimal? CODRESULTADOFOMAG { get; set; }
        public string OBSERVACIONFOMAG { get; set; }
    }
}
