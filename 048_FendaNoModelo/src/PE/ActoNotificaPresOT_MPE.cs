/*
 * Stores the notification record for a PresOT act, keyed by CODPRESOTACTO. Unlike the other act
 * records, its state field is named CODACTONOTIFICAESTADO.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class ActoNotificaPresOT_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODPRESOTACTO { get; set; }
        public decimal CODACTONOTIFICAESTADO { get; set; }
        public DateTime FECHACREACION { get; set; }
        public System.Nullable<System.DateTime> FECHANOTIFICACION { get; set; }
        public string ACTIVAREDICTO { get; set; }
        public System.Nullable<System.DateTime> FECHAFIJACION { get; set; }
        public System.Nullable<System.DateTime> FECHADESFIJACION { get; set; }
        /// <summary>
        /// This nullable date-time is present here and in the pension record, but not in the bono
        /// or traslado records.
        /// </summary>
        public System.Nullable<System.DateTime> FECHAHORAACEPTATERMINO { get; set; }
        public System.Nullable<decimal> CODPETICION { get; set; }
        public string EDICTOORIGINAL { get; set; }
        public string EDICTOARCHIVO { get; set; }
        public string EDICTORUTA { get; set; }
    }
}
