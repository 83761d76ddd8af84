/*
 * Records one absence of an employee: type and subtype, start and end dates, calendar and
 * working-day counts, state, extension link, administrative act, cost figures and the issuing
 * entity. Every decimal and date field is nullable except CODEMPLEADO, SECUENCIAAUSENCIA and
 * NUMVINCULACION. So unset values stay null rather than becoming 0 or DateTime.MinValue.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class Ausencia_TSS
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal SECUENCIAAUSENCIA { get; set; }
        public decimal? CODAUSENCIATIPO { get; set; }
        /// <summary>
        /// CODAUSENCIATIPO and CODAUSENCIASUBTIPO together match the two codes carried by a row of
        /// AusenciaSubTipo_TSS.
        /// </summary>
        public decimal? CODAUSENCIASUBTIPO { get; set; }
        public DateTime? FECHAINICIO { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public decimal? DIASCALENDARIO { get; set; }
        public decimal? DIASHABILES { get; set; }
        public decimal? CODAUSENCIAESTADO { get; set; }
        public String ESPRORROGA { get; set; }
        public decimal? PRORROGASECUENCIA { get; set; }
        public String REGISTROMEDICO { get; set; }
        public DateTime? FECHASOLICITUDPERMISO { get; set; }
        public String MOTIVOPERMISO { get; set; }
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }
        public String NUMEROACTOADMINISTRATIVO { get; set; }
        /// <summary>
        /// Only NUMVINCULACION is the key, so a context treats two absences that share a
        /// NUMVINCULACION as one entity, even when CODEMPLEADO or SECUENCIAAUSENCIA differ.
        /// </summary>
        [Key]
        public decimal NUMVINCULACION { get; set; }
        public decimal? VINCULACIONDET { get; set; }
        public DateTime? FECHACREACION { get; set; }
        public DateTime? FECHALIQUIDACION { get; set; }
        public String USUARIO { get; set; }
        public decimal? DIASCOSTO { get; set; }
        public decimal? COSTODIARIO { get; set; }
        public String OBS { get; set; }
        public decimal? NUMEROINCAPACIDAD { get; set; }
        public String CODDIAGNOSTICOTIPO { get; set; }
        public DateTime? FECHAOCURRENCIA { get; set; }
        public String ESTADO { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
        public DateTime? FECHAMONITOREO { get; set; }
        public decimal? CODAUSENCIAREF { get; set; }
        public DateTime? FECHATRANSCRIPCION { get; set; }
        public decimal? CODCIUDADENTIDAD { get; set; }
        public String TIPOENTIDAD { get; set; }
        public decimal? CODENTIDAD { get; set; }
        public String OTRAENTIDAD { get; set; }



    }
}
