/*
 * Response row for one CODPRESTACION. It has three groups of four nullable fields with the same
 * shape: code, date, number and reason. Any group can stay empty on its own. FECHACREACION and
 * FECHAMODIFICACION are non-nullable and read as DateTime.MinValue when unset. The creation and
 * modification users are plain strings that nothing here fills automatically.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PresOTRespuesta_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODPRESTACIONRESULTADO { get; set; }
        /// <summary>
        /// Every field in this group and in the two groups below it is nullable.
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
        /// The creation and modification stamps sit beside user names that nothing in this class
        /// sets.
        /// </summary>
        public DateTime FECHACREACION { get; set; }
        public DateTime FECHAMODIFICACION { get; set; }
        public string USUARIOCREACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
    }
}
