/*
 * Pairs a PensionActoDet_MPE with a PensionActoFlujo_MPE and an Estado string.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PensionActoDetItem_M_TO
    {
        public PensionActoDet_MPE PensionActoDet { get; set; }
        public PensionActoFlujo_MPE PensionActoFlujo { get; set; }
        public string Estado { get; set; }
    }
}
