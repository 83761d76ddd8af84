/*
 * Answer record for one prestación económica. The only non-nullable value type is
 * CODPRESTACIONECONOMICA, and every other field is nullable or a string, so an unset step reads as
 * null rather than as a default date or 0. Acts come in groups of code, date and number:
 * administrativo, aclaratorio, revocatoria and recurso. Text motives and observations for these
 * groups follow further down.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class RespuestaPrestacion_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal? CODRESULTADOSECRETARIA { get; set; }
        public decimal? CODRESULTADOFOMAG { get; set; }
        public string MOTIVO { get; set; }
        public DateTime? FECHANOTIFICACION { get; set; }
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }
        public string NUMEROACTOADMINISTRATIVO { get; set; }
        public decimal? CODACTOACLARATORIO { get; set; }
        public DateTime? FECHAACTOACLARATORIO { get; set; }
        public string NUMEROACTOACLARATORIO { get; set; }
        public DateTime? FECHAENVIOPROYECTOACTO { get; set; }
        public DateTime? FECHAENVIOORDENPAGO { get; set; }
        public DateTime? FECHARECHAZADOSECRETARIA { get; set; }
        public DateTime? FECHARECIBIDOHOJAREVISION { get; set; }
        public DateTime? FECHAORDENPAGODEVUELTA { get; set; }
        public DateTime? FECHAPAGO { get; set; }
        public decimal? ACTIVARGESTIONAR { get; set; }
        public decimal? CODTIPONOTIFICACION { get; set; }
        public DateTime? FECHAEFECTOFISCAL { get; set; }
        public decimal? CODACTOREVOCATORIA { get; set; }
        public DateTime? FECHAACTOREVOCATORIA { get; set; }
        public string NUMEROACTOREVOCATORIA { get; set; }
        public string OBSERVACIONFOMAG { get; set; }
        /// <summary>
        /// Motive and observation strings match the act groups above by name;
        /// RespuestaPrestacionExt_MPE has none of them.
        /// </summary>
        public string MOTIVOACLARATORIA { get; set; }
        public string MOTIVOREVOCATORIA { get; set; }

        public string OBSERVACIONACTO { get; set; }
        public string OBSERVACIONACTOACLARATORIO { get; set; }
        public string OBSERVACIONACTOREVOCATORIA { get; set; }

        /// <summary>
        /// The recurso act group follows the same code, date and number layout, with its motive and
        /// observation kept alongside.
        /// </summary>
        public decimal? CODACTORECURSO { get; set; }
        public DateTime? FECHAACTORECURSO { get; set; }
        public string NUMEROACTORECURSO { get; set; }
        public string MOTIVORECURSO { get; set; }
        public string OBSERVACIONACTORECURSO { get; set; }
    }
}
