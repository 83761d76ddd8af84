/*
 * Holds one pensioner's record under an employee and link. It covers pension and pensioner type,
 * whether the pension is shared and its cause, the appointing act, participation percentage,
 * placement codes, and the payment amount. It also keeps error text, kinship, disability data, and
 * separate suspension, activation and retirement details with their pending flags.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PP.TO
{
    public class Pensionado_MPP_TO
    {
        /// <summary>
        /// CODEMPLEADO, NUMVINCULACION, CODPENSIONTIPO and CODPENSIONADOTIPO are the only
        /// non-nullable numbers, so an unset value reads as zero.
        /// </summary>
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal CODPENSIONTIPO { get; set; }
        public decimal CODPENSIONADOTIPO { get; set; }
        public string ESCOMPARTIDA { get; set; }
        public decimal? CODCAUSANTE { get; set; }
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }
        public string NUMACTOADMINISTRATIVO { get; set; }
        /// <summary>
        /// PORCENTAJE is text and PORCENTAJEPARTICIPACION is a decimal; they are independent fields
        /// with no conversion between them.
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
        public string ULTIMOERROR { get; set; }
        /// <summary>
        /// Suspension, activation and retirement each have a POSIBLE text flag here and their own
        /// date and code fields further down; ERRORSUSACTRET is a single text field shared by all
        /// three.
        /// </summary>
        public string POSIBLESUSPENSION { get; set; }
        public string POSIBLEACTIVACION { get; set; }
        public string POSIBLERETIRO { get; set; }
        public decimal? ULTIMANOVEDADAPLICADA { get; set; }
        public decimal? CODPARENTESCO { get; set; }
        public string SUSPENDIDO { get; set; }
        public string TIENEDISCAPACIDAD { get; set; }
        public string OBSRETIRO { get; set; }
        public decimal? PORCENTAJEINVALIDEZ { get; set; }
        public DateTime? SUSPENSIONFECHA { get; set; }
        public decimal? SUSPENSIONCODSITUACION { get; set; }
        public decimal? SUSPENSIONCODNOVEDAD { get; set; }
        public DateTime? ACTIVACIONFECHA { get; set; }
        public decimal? ACTIVACIONCODSITUACION { get; set; }
        public decimal? ACTIVACIONCODNOVEDAD { get; set; }
        public DateTime? RETIROFECHA { get; set; }
        public decimal? RETIROCODCAUSA { get; set; }
        public string ERRORSUSACTRET { get; set; }
        public decimal? CODPENSIONADOACCION { get; set; }
        public decimal? CODESTADOPENSIONADO { get; set; }
    }
}
