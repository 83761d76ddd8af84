/*
 * Holds the notification state of one PresOT act, with edict dates and file data, laid out like
 * the auxilio and pension act notification types.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE.TO
{
    public class ActoNotificaPresOT_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODPRESOTACTO { get; set; }
        /// <summary>
        /// Named CODACTONOTIFICAESTADO, unlike CODACTONOTIFESTADO in those types, so code that
        /// treats them alike must use this name here.
        /// </summary>
        public decimal CODACTONOTIFICAESTADO { get; set; }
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
