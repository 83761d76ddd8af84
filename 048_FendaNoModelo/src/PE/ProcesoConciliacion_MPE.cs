/*
 * Records one conciliation passing through a process step, with step state, conciliation state and
 * the users and dates for creation and last change.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class ProcesoConciliacion_MPE
    {
        /*PK*/
        public decimal CODPROCESO { get; set; }
        public decimal CODCONCILIACION { get; set; }
        public decimal CODPROCESOPASO { get; set; }
        public decimal CODESTADOPASO { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
        /// <summary>
        /// Both dates are non-nullable, so a record that was never modified reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime FECHAMODIFICACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
        public decimal CODESTADOPASOCONCILIACION { get; set; }
    }
}
