using FendaNo.Modelo.PE;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de TrasladoActoBD.
    /// </summary>
    public class TrasladoActoDetItem_M
    {
        public TrasladoActoDet_MPE TrasladoActoDet { get; set; }
        public TrasladoActoFlujo_MPE TrasladoActoFlujo { get; set; }
        public string Estado { get; set; }
    }
}
