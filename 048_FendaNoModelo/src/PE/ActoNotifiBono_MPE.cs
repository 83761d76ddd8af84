/*
 * Stores the notification record for a bono act with the same fields as the pension version, keyed
 * by CODBONOACTO. It has no FECHAHORAACEPTATERMINO field.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class ActoNotifiBono_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODBONOACTO { get; set; }
        public decimal CODACTONOTIFESTADO { get; set; }
        public DateTime FECHACREACION { get; set; }
        public System.Nullable<System.DateTime> FECHANOTIFICACION { get; set; }
        public string ACTIVAREDICTO { get; set; }
        public System.Nullable<System.DateTime> FECHAFIJACION { get; set; }
        public System.Nullable<System.DateTime> FECHADESFIJACION { get; set; }
        /// <summary>
        /// CODPETICION is nullable, so an act can exist with no request linked to it.
        /// </summary>
        public System.Nullable<decimal> CODPETICION { get; set; }
        public string EDICTOORIGINAL { get; set; }
        public string EDICTOARCHIVO { get; set; }
        public string EDICTORUTA { get; set; }
    }
}
