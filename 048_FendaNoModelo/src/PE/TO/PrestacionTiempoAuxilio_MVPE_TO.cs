/*
 * Combined record of a prestacion's type, procedure and state, each as a code plus its label, with
 * a time-state part that may be absent.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionTiempoAuxilio_MVPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public DateTime FECHAESTADO { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public string TIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public string TIPOTRAMITE { get; set; }
        public decimal CODESTADOPRESTACION { get; set; }
        public string ESTADOPRESTACION { get; set; }
        /// <summary>
        /// The time-state code and date are nullable, while the other codes and FECHAESTADO are
        /// not.
        /// </summary>
        public decimal? CODESTADOTIEMPO { get; set; }
        public DateTime? FECHATIEMPOXESTADO { get; set; }
        public string ESTADOTIEMPO { get; set; }
    }
}
