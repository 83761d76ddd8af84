/*
 * Records the outcome of one prestación keyed by CODPRESTACIONECONOMICA: two result codes, a
 * MOTIVO, ADMINISTRATIVO, ACLARATORIO and REVOCATORIA acts each with a code, date and number, plus
 * notification, sending, rejection, receipt, return and payment dates. Every field except the key
 * is nullable, so an unset value reads null. Its members match RespuestaPrestacionExt_MPE_TO one
 * for one, so values can be copied name by name.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class RespuestaPrestacion_MPE_TO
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
        /// <summary>
        /// ACTIVARGESTIONAR is a nullable decimal, so it holds a number or null rather than true or
        /// false.
        /// </summary>
        public decimal? ACTIVARGESTIONAR { get; set; }
        public decimal? CODTIPONOTIFICACION { get; set; }
        public DateTime? FECHAEFECTOFISCAL { get; set; }
        public decimal? CODACTOREVOCATORIA { get; set; }
        public DateTime? FECHAACTOREVOCATORIA { get; set; }
        public string NUMEROACTOREVOCATORIA { get; set; }
        public string OBSERVACIONFOMAG { get; set; }
    }
}
