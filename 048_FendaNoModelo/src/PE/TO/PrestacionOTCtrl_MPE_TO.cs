/*
 * Row of settings tied to a prestacion type code and a procedure type code. Every REQ and INFBANC
 * field is a string rather than a bool, so any check depends on the exact text stored.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionOTCtrl_MPE_TO
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public string REQRADPREVPEN { get; set; }
        public string REQFONDOSPRIVADOS { get; set; }
        /// <summary>
        /// The INFBANC fields are text, just like the REQ fields; the class itself does not link
        /// them to REQINFOBANCARIA.
        /// </summary>
        public string INFBANCMOSTMENSAJE { get; set; }
        public string INFBANCCODMENSAJE { get; set; }
        public string REQINFOBANCARIA { get; set; }
        public string REQBENEFICIARIOS { get; set; }
        public string REQINFOFALLO { get; set; }
        public string REQMODBEN { get; set; }
        public string REQDDLPRE { get; set; }
        public string REQDDLPEN { get; set; }
        public string REQPCL { get; set; }
        public string REQMOTCES { get; set; }
    }
}
