/*
 * Carries a TrasladoActo_MPE with its code and text values for its step, its states and the
 * actions to show, in the same shape as BonoActoItem_M but for traslados.
 */
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de TrasladoActoBD, TrasladoRespuestaBD.
    /// </summary>
    public class TrasladoActoItem_M
    {
        public decimal CodTrasladoActo { get; set; }
        public TrasladoActo_MPE TrasladoActo { get; set; }
        public string EsPasoFinal { get; set; }
        public string Paso { get; set; }
        public string EstadoAADet { get; set; }
        public string Estado { get; set; }
        public string MostrarAprobarActo { get; set; }
        public string MostrarRecurso { get; set; }
    }
}
