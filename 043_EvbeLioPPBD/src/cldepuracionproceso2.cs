/*
 * Same string and date fields as clDepuracionProceso, but the character values come in one array
 * instead of separate fields.
 */
using System;
namespace EvbeLio.PP.BD 
{
     public class clDepuracionProceso2
     {
        public string CODDEPURACIONPROCESO;
        public string PROCESODEPURACION;
        public DateTime FECHACORTE;
        public DateTime FECHAINICIO;
        public DateTime FECHAREPORTE;
        public DateTime FECHAREVISION;
        public DateTime FECHACIERRE;

        /// <summary>
        /// Null until assigned; the class sets no length for it.
        /// </summary>
        public char[] CAMPOS;
    }
}
