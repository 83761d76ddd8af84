/*
 * Holds the notification state of one pension act, with its edict dates and file data, laid out
 * like the auxilio act notification type.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE.TO
{
    public class ActoNotifPension_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODPENSIONACTO { get; set; }
        /// <summary>
        /// The decimal keys read as 0 when unset, while CODPETICION stays null until set.
        /// </summary>
        public decimal CODACTONOTIFESTADO { get; set; }
        public DateTime FECHACREACION { get; set; }
        public DateTime? FECHANOTIFICACION { get; set; }
        public DateTime? FECHAHORAACEPTATERMINO { get; set; }
        public string ACTIVAREDICTO { get; set; }
        public DateTime? FECHAFIJACION { get; set; }
        public DateTime? FECHADESFIJACION { get; set; }
        public decimal? CODPETICION { get; set; }
        public string EDICTOORIGINAL { get; set; }
        public string EDICTOARCHIVO { get; set; }
        public string EDICTORUTA { get; set; }
    }
}
