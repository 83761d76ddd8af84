/*
 * Holds one observation on a document type of a benefit, with its date and user;
 * TutelaDocumentoObservacion carries the same data under mixed-case names.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE
{
    public class TutelaDocObs_MPE
    {
        public decimal CODTUTELADOCOBS { get; set; }
        public decimal CODPRESTACION { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public string OBSERVACIONES { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
    }
}
