/*
 * Records a tutela prestación at a process step, with step state, tutela state and the creation
 * and modification users and dates.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class ProcesoPrestacionTutela_MPE
    {
        /*PK*/
        public decimal CODPROCESO { get; set; }
        public decimal CODPRESTACION { get; set; }
        public decimal CODPROCESOPASO { get; set; }
        public decimal CODESTADOPASO { get; set; }
        public DateTime FECHACREACION { get; set; }
        public string USUARIO { get; set; }
        /// <summary>
        /// Unlike most process records, this modification date is non-nullable and reads as
        /// DateTime.MinValue when unset.
        /// </summary>
        public DateTime FECHAMODIFICACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
        public decimal CODESTADOTUTELA { get; set; }
    }
}
