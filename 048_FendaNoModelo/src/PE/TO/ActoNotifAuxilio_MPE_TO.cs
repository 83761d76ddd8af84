/*
 * Holds the notification state of one auxilio act, with edict dates and file data; the pension and
 * PresOT act notification types use a matching layout.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE.TO
{
    public class ActoNotifAuxilio_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODAUXILIOACTO { get; set; }
        public decimal CODACTONOTIFESTADO { get; set; }
        /// <summary>
        /// FECHACREACION is the only non-nullable date, so an unset value reads as
        /// DateTime.MinValue, while the other dates stay null until set.
        /// </summary>
        public DateTime FECHACREACION { get; set; }
        public DateTime? FECHANOTIFICACION { get; set; }
        public DateTime? FECHAHORAACEPTATERMINO { get; set; }
        public string ACTIVAREDICTO { get; set; }
        public DateTime? FECHAFIJACION { get; set; }
        public DateTime? FECHADESFIJACION { get; set; }
        public decimal? CODPETICION { get; set; }
        public string? EDICTOORIGINAL { get; set; }
        public string EDICTOARCHIVO { get; set; }
        public string EDICTORUTA { get; set; }
    }
}
