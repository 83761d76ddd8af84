/*
 * Stores the notification record for a traslado act, keyed by CODTRASLADOACTO. Its field set
 * matches the bono record exactly.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class ActoNotifiTraslado_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODTRASLADOACTO { get; set; }
        public decimal CODACTONOTIFESTADO { get; set; }
        public DateTime FECHACREACION { get; set; }
        public System.Nullable<System.DateTime> FECHANOTIFICACION { get; set; }
        public string ACTIVAREDICTO { get; set; }
        /// <summary>
        /// FECHAFIJACION and FECHADESFIJACION are separate nullable dates; nothing here requires
        /// that one comes before the other.
        /// </summary>
        public System.Nullable<System.DateTime> FECHAFIJACION { get; set; }
        public System.Nullable<System.DateTime> FECHADESFIJACION { get; set; }
        public System.Nullable<decimal> CODPETICION { get; set; }
        public string EDICTOORIGINAL { get; set; }
        public string EDICTOARCHIVO { get; set; }
        public string EDICTORUTA { get; set; }
    }    
}
