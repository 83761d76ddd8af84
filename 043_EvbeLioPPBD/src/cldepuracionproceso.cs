/*
 * Holds one record as public fields with no methods or validation: two strings, five dates and a
 * run of single-character fields, which callers read and write directly.
 */
using System;
namespace EvbeLio.PP.BD 
{
     public class clDepuracionProceso
     {
        public string CODDEPURACIONPROCESO;
        public string PROCESODEPURACION;
        /// <summary>
        /// With no constructor, unset dates stay DateTime.MinValue and unset strings stay null.
        /// </summary>
        public DateTime FECHACORTE;
        public DateTime FECHAINICIO;
        public DateTime FECHAREPORTE;
        public DateTime FECHAREVISION;
        public DateTime FECHACIERRE;

        /// <summary>
        /// Each of these fields holds exactly one character; unset ones stay '\0'.
        /// </summary>
        public char ESTADO;
        public char NOMBRE1;
        public char NOMBRE2;
        public char APELLIDO1;
        public char APELLIDO2;
        public char CODPROFESION;
        public char NUMDOCUMENTO;
        public char CODCARGOEMPRESA;

        public char CODNIVELCONTRATACION;
        public char CODSITUACIONLABORAL;
        public char CODDEPENDENCIA;
        public char CODVINCULACIONNOVEDAD;
        public char CODCIUDADUBICACIONLABORAL;

        public char CODAREAEDUCATIVA;
        public char CODNIVELEDUCACION;
        public char CODNIVELDICTA;
        public char CODAREAEDUCATIVATECNICA;

        public char CODVINCULACIONTIPO;
    }
}
