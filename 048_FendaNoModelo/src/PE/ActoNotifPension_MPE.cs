/*
 * Holds the notification record of a pension act as plain auto-properties with no behavior. It
 * pairs a prestación code with an act code and a state code, and adds optional dates plus edict
 * file fields.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class ActoNotifPension_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODPENSIONACTO { get; set; }
        public decimal CODACTONOTIFESTADO { get; set; }
        public DateTime FECHACREACION { get; set; }
        /// <summary>
        /// A null value here means no notification date has been set; FECHACREACION, by contrast,
        /// is a plain DateTime and defaults to DateTime.MinValue.
        /// </summary>
        public System.Nullable<System.DateTime> FECHANOTIFICACION { get; set; }
        public string ACTIVAREDICTO { get; set; }
        public System.Nullable<System.DateTime> FECHAFIJACION { get; set; }
        public System.Nullable<System.DateTime> FECHADESFIJACION { get; set; }
        public System.Nullable<System.DateTime> FECHAHORAACEPTATERMINO { get; set; }
        public System.Nullable<decimal> CODPETICION { get; set; }
        public string EDICTOORIGINAL { get; set; }
        public string EDICTOARCHIVO { get; set; }
        public string EDICTORUTA { get; set; }
    }
}
