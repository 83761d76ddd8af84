/*
 * Flat transfer object that puts the process fields (CODDEPURACIONPROCESO through ESTADO) and the
 * personal and employment fields of one person into a single record. The process dates are
 * nullable DateTime values. FECHANACIMIENTO and FECHAINGRESOEMPRESA are plain strings, so their
 * format is whatever the producer writes. CODDEPURACIONESTADO is the only numeric field, and it is
 * nullable.
 */
using System;

namespace FendaNo.Modelo.HG.TO
{
    public class DepuracionProceso_MPP_TO
    {

        public string CODDEPURACIONPROCESO { get; set; }
        public string DEPURACIONPROCESO { get; set; }
        public DateTime? FECHACORTE { get; set; }
        public DateTime? FECHAINICIO { get; set; }
        public DateTime? FECHAREPORTE { get; set; }
        public DateTime? FECHAREVISION { get; set; }
        public DateTime? FECHACIERRE { get; set; }
        public string ESTADO { get; set; }


        /// <summary>
        /// Personal fields are all strings, so nothing here checks their length, format or
        /// presence.
        /// </summary>
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public string FECHANACIMIENTO { get; set; }
        public string DIRECCIONRESIDENCIA { get; set; }
        public string EMAIL { get; set; }
        public string CODNIVELEDUCACION { get; set; }
        public string CODPROFESION { get; set; }
        public string FECHAINGRESOEMPRESA { get; set; }


        public string CODNIVELCONTRATACION { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public string GRADO { get; set; }
        public string CODSITUACIONLABORAL { get; set; }
        public string CODNIVELDICTA { get; set; }
        public string CODAREAEDUCATIVA { get; set; }
        public string CODAREAEDUCATIVATECNICA { get; set; }
        public string CODTIPOPROCESO { get; set; }
        public string CORREOS { get; set; }
        /// <summary>
        /// ESRESTRICTIVO is a string flag, not a bool; its allowed values are not enforced here.
        /// </summary>
        public string ESRESTRICTIVO { get; set; }
        public string CODESTADOCIVIL { get; set; }
        public string MENSAJEINICIAL { get; set; }
        public string MENSAJERESTRICCION { get; set; }
        
        public string TELEFONO { get; set; }
        public string MOVIL { get; set; }

        public decimal? CODDEPURACIONESTADO { get; set; }




    }
}
