/*
 * Groups a BeneficiarioSolicitud_MPE record with a bank and an account type, so the three travel
 * together as one object.
 */
using FendaNo.Modelo.PE.PEParticular;

namespace FendaNo.Modelo.PE.TO
{  
    public class BeneficiarioPrestacion_M_TO
    {
        public BeneficiarioSolicitud_MPE BeneficiarioEducacion { get; set; }
        public Banco_MH Banco { get; set; }
        public CuentaTipo_MPP CuentaTipo { get; set; }
    }
}
