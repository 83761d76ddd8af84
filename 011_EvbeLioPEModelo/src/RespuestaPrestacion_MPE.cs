/*
 * Holds the outcome of a prestacion economica: result codes, a motive, and the administrative,
 * clarifying and revocation acts, each as a code, date and number. It also holds the dates of the
 * later steps, all nullable apart from the key.
 */
using System;

namespace EvbeLio.PE.Modelo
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
        /// <summary>
        /// ACTIVARGESTIONAR and CODTIPONOTIFICACION are nullable decimals, not bools, so readers
        /// compare values and handle null.
        /// </summary>
        public decimal? ACTIVARGESTIONAR { get; set; }
        public decimal? CODTIPONOTIFICACION { get; set; }
        public DateTime? FECHAEFECTOFISCAL { get; set; }
        public decimal? CODACTOREVOCATORIA { get; set;}
        public DateTime? FECHAACTOREVOCATORIA { get; set; }
        public string NUMEROACTOREVOCATORIA { get; set; }
        public string OBSERVACIONFOMAG { get; set; }
        public DateTime? FECHAACTORECURSO { get; set; }
    }
}
