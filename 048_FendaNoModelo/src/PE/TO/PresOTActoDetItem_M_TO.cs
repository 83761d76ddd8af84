/*
 * Pairs a PresOTActoDet_MPE_TO row with a PresOTActoFlujo_MPE_TO row and an Estado string.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PresOTActoDetItem_M_TO
    {
        public PresOTActoDet_MPE_TO PresOTActoDet { get; set; }
        public PresOTActoFlujo_MPE_TO PresOTActoFlujo { get; set; }
        public string Estado { get; set; }
    }
}
