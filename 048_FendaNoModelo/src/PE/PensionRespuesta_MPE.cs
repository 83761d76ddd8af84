/*
 * Records the outcome of a prestación and up to four related acts: the main act, aclaratoria,
 * revocatoria and recurso. Each act is a nullable code and date with a number and a motive string.
 * Creation and modification audit fields are kept alongside them.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class PensionRespuesta_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODPRESTACIONRESULTADO { get; set; }
        public Nullable<decimal> CODACTOADMINISTRATIVO { get; set; }
        public Nullable<DateTime> FECHAACTOADMINISTRATIVO { get; set; }
        public string NUMEROACTOADMINISTRATIVO { get; set; }
        public string MOTIVOACTOADMINISTRATIVO { get; set; }
        public Nullable<decimal> CODACTOADMACLARATORIA { get; set; }
        public Nullable<DateTime> FECHAACTOADMACLARATORIA { get; set; }
        public string NUMEROACTOADMACLARATORIA { get; set; }
        public string MOTIVOACTOADMACLARATORIA { get; set; }
        public Nullable<decimal> CODACTOADMREVOCATORIA { get; set; }
        public Nullable<DateTime> FECHAACTOADMREVOCATORIA { get; set; }
        public string NUMEROACTOADMREVOCATORIA { get; set; }
        public string MOTIVOACTOADMREVOCATORIA { get; set; }
        /// <summary>
        /// The audit dates are non-nullable, so an instance that was never filled reads
        /// DateTime.MinValue instead of null.
        /// </summary>
        public DateTime FECHACREACION { get; set; }
        public DateTime FECHAMODIFICACION { get; set; }
        public string USUARIOCREACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
        /// <summary>
        /// The recurso group comes after the audit fields but has the same four-member shape as the
        /// other acts.
        /// </summary>
        public Nullable<decimal> CODACTOADMRECURSO { get; set; }
        public Nullable<DateTime> FECHAACTOADMRECURSO { get; set; }
        public string NUMEROACTOADMRECURSO { get; set; }
        public string MOTIVOACTOADMRECURSO { get; set; }

    }
}
