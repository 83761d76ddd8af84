/*
 * Holds, per benefit type and procedure type pair, fifteen string switches for OT form
 * requirements, such as prior filing, private funds, bank info and its message, beneficiaries,
 * ruling, PCL, certification and required bank info.
 */
namespace EvbeLio.PE.Modelo
{
    public class PrestacionOTCtrl_MPE
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public string REQRADPREVPEN { get; set; }
        public string REQFONDOSPRIVADOS { get; set; }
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
        public string REQPENSUS { get; set; }
        public string OBLINFOBANCARIA { get; set; }
        public string REQCERTIFICACION { get; set; }

        /// <summary>
        /// Leaves both codes 0 and every flag null, unlike the two-argument constructor.
        /// </summary>
        public PrestacionOTCtrl_MPE()
        {
        }

        /// <summary>
        /// Sets all fifteen flags to "S", the opposite of the "N" defaults in PresOTFormOnOff_MPE
        /// and PresOTFormReq_MPE. For example, new PrestacionOTCtrl_MPE(2, 5) gives codes 2 and 5
        /// with every flag "S".
        /// </summary>
        public PrestacionOTCtrl_MPE(decimal codTipoPrestacion, decimal codTipoTramite)
        {
            CODTIPOPRESTACION = codTipoPrestacion;
            CODTIPOTRAMITE = codTipoTramite;
            REQRADPREVPEN = "S";
            REQFONDOSPRIVADOS = "S";
            INFBANCMOSTMENSAJE = "S";
            INFBANCCODMENSAJE = "S";
            REQINFOBANCARIA = "S";
            REQBENEFICIARIOS = "S";
            REQINFOFALLO = "S";
            REQMODBEN = "S";
            REQDDLPRE = "S";
            REQDDLPEN = "S";
            REQPCL = "S";
            REQMOTCES = "S";
            REQPENSUS = "S";
            OBLINFOBANCARIA = "S";
            REQCERTIFICACION = "S";
        }
    }
}
