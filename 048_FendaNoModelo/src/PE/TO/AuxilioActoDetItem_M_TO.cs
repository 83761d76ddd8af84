/*
 * Groups an AuxilioActoDet_MPE, an AuxilioActoFlujo_MPE and an Estado string into one carrier with
 * no behavior.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioActoDetItem_M_TO
    {
        public AuxilioActoDet_MPE AuxilioActoDet { get; set; }

        public AuxilioActoFlujo_MPE AuxilioActoFlujo { get; set; }

        public string Estado { get; set; }
    }
}
