/*
 * Maps the PENSIONADO table: the pensioner's CODEMPLEADO and NUMVINCULACION, pension type,
 * administrative act and participation share. It also holds three groups of columns for
 * suspension, activation and retirement, each with a date and codes, plus error text.
 * FECHAESTRUCTURACION and FECHADICTAMEN are excluded from mapping.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using FendaNo.Modelo.PE.PEParticular;

namespace FendaNo.Modelo.Pensionado
{
    /// <summary>
    /// Modelo para la tabla PENSIONADO
    /// </summary>
    public class Pensionado_MPP
    {
        /// <summary>
        /// CODEMPLEADO and NUMVINCULACION are not nullable, so they read as 0 if never set.
        /// </summary>
        public decimal CODEMPLEADO { get; set; }
        public decimal? CODESTADOPENSIONADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal CODPENSIONTIPO { get; set; }
        public decimal CODPENSIONADOTIPO { get; set; }
        /// <summary>
        /// ESCOMPARTIDA is a string, and CODCAUSANTE is nullable, so a pensioner without a causante
        /// keeps it null.
        /// </summary>
        public string ESCOMPARTIDA { get; set; }
        public decimal? CODCAUSANTE { get; set; }
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }
        public string NUMACTOADMINISTRATIVO { get; set; }
        /// <summary>
        /// PORCENTAJE is a string and PORCENTAJEPARTICIPACION a nullable decimal; they are separate
        /// fields, and nothing here keeps them in step.
        /// </summary>
        public string PORCENTAJE { get; set; }
        public decimal? PORCENTAJEPARTICIPACION { get; set; }
        public DateTime? FECHAACTONOMBRAMIENTO { get; set; }
        public DateTime? FECHAPOSESION { get; set; }
        public decimal? CODORIGENVINCULACION { get; set; }
        public decimal? CODNIVELCONTRATACION { get; set; }
        public decimal? CODAREA { get; set; }
        public decimal? CODESTADOAFILIACION { get; set; }
        public string GRADO { get; set; }
        public string CODESTABLECIMIENTO { get; set; }
        public decimal? CODPENSION { get; set; }

        public decimal? VALORMESADAFECHAEFECTIVIDAD { get; set; }
        public DateTime? FECHACONSULTARNEC { get; set; }
        public decimal? PORCENTAJEINVALIDEZ { get; set; }
        /// <summary>
        /// Each POSIBLE string has its own group below: SUSPENSION and ACTIVACION each have a date,
        /// a situation code and a novelty code, while RETIRO has a date and a cause code.
        /// </summary>
        public string POSIBLESUSPENSION { get; set; }
        public string POSIBLEACTIVACION { get; set; }
        public string POSIBLERETIRO { get; set; }
        public decimal? ULTIMANOVEDADAPLICADA { get; set; }
        public string SUSPENDIDO { get; set; }
        public string OBSRETIRO { get; set; }
        public DateTime? SUSPENSIONFECHA { get; set; }
        public decimal? SUSPENSIONCODSITUACION { get; set; }
        public decimal? SUSPENSIONCODNOVEDAD { get; set; }
        public DateTime? ACTIVACIONFECHA { get; set; }
        public decimal? ACTIVACIONCODSITUACION { get; set; }
        public decimal? ACTIVACIONCODNOVEDAD { get; set; }
        public DateTime? RETIROFECHA { get; set; }
        public decimal? RETIROCODCAUSA { get; set; }
        /// <summary>
        /// ERRORSUSACTRET and ULTIMOERROR are two separate text fields; writing one does not change
        /// the other.
        /// </summary>
        public string ERRORSUSACTRET { get; set; }
        public string ULTIMOERROR { get; set; }
        public string TIENEDISCAPACIDAD { get; set; }
        public decimal? CODPROCESOPENSIONADOESTADO { get; set; }
        public decimal? CODPENSIONADOACCION { get; set; }
        public decimal? CODPARENTESCO { get; set; }
        /// <summary>
        /// Fechas de estructuración y dictamen de la invalidez que muestra la consulta de pensionados (017 PensionadoConsultaPrc).
        /// NotMapped: las consultas que llenan esta clase no leen esas columnas, así que quedan vacías.
        /// </summary>
        [NotMapped]
        public DateTime? FECHAESTRUCTURACION { get; set; }
        [NotMapped]
        public DateTime? FECHADICTAMEN { get; set; }
    }
}
