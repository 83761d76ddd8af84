/*
 * Two plain data shapes: a notice record keyed by CODPRESTACION and CODAUXILIOACTO, and a
 * code/text lookup for its state. Both carry CODACTONOTIFESTADO, so a record's state text is found
 * by matching that value.
 */
namespace FendaNo.Modelo.PE
{
    using System;
    
    public class ActoNotifAuxilio_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODAUXILIOACTO { get; set; }
        public decimal CODACTONOTIFESTADO { get; set; }
        public System.DateTime FECHACREACION { get; set; }
        /// <summary>
        /// Nullable dates stay null until assigned, while FECHACREACION is required and reads
        /// DateTime.MinValue if never set.
        /// </summary>
        public Nullable<System.DateTime> FECHANOTIFICACION { get; set; }
        public string ACTIVAREDICTO { get; set; }
        public Nullable<System.DateTime> FECHAFIJACION { get; set; }
        public Nullable<System.DateTime> FECHADESFIJACION { get; set; }
        public Nullable<System.DateTime> FECHAHORAACEPTATERMINO { get; set; }
        public Nullable<decimal> CODPETICION { get; set; }
        public string EDICTOORIGINAL { get; set; }
        public string EDICTOARCHIVO { get; set; }
        public string EDICTORUTA { get; set; }
    }

    public class ActoNotifEstado_MPE
    {
        public decimal CODACTONOTIFESTADO { get; set; }
        public string ACTONOTIFESTADO { get; set; }
    }
}
