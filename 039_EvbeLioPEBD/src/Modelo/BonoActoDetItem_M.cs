using FendaNo.Modelo.PE;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de BonoActoBD.
    /// </summary>
    public class BonoActoDetItem_M
    {
        public BonoActoDet_MPE BonoActoDet { get; set; }
        public BonoActoFlujo_MPE BonoActoFlujo { get; set; }
        public string Estado { get; set; }
    }
}
