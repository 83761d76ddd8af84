/*
 * Event row linking a NUMSOLICITUD to a TIPOEVENTO, a CODRESPUESTA and the time of the event.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo.Cetil.Entity
{
    public class CetilHistorialSolicitud_TPP
    {
        /// <summary>
        /// DatabaseGeneratedOption.None marks CODHISTORIAL as not produced by the database, so it
        /// must be set before saving; left unset it is saved as 0.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public long      CODHISTORIAL { get; set; }
        public string    NUMSOLICITUD { get; set; }
        public string    TIPOEVENTO { get; set; }
        public string    CODRESPUESTA { get; set; }
        public DateTime  FECHAEVENTO { get; set; }
    }
}
