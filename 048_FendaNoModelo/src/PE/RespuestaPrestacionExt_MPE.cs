/*
 * Answer record for one prestación económica. It holds result codes, notification data and three
 * act groups (administrativo, aclaratorio, revocatoria), each with a nullable code, date and
 * number, plus workflow dates. It shares its first twenty-four properties, in the same order, with
 * RespuestaPrestacion_MPE. It lacks that class's motive, observation and recurso fields and adds
 * CODEMPLEADO and CONSECUTIVO.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class RespuestaPrestacionExt_MPE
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
        /// CODEMPLEADO and CONSECUTIVO are non-nullable, unlike most fields above, so an unassigned
        /// value reads as 0 rather than null.
        /// </summary>
        public decimal CODEMPLEADO { get; set; }
        public decimal CONSECUTIVO { get; set; }
    }
}
