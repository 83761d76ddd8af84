/*
 * Carries a BonoActo_MPE together with its code and text values for its step, its states and which
 * actions to show, so one query row holds the act and what the screen needs.
 */
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de BonoActoBD, BonoRespuestaBD.
    /// </summary>
    public class BonoActoItem_M
    {
        public decimal CodBonoActo { get; set; }
        public BonoActo_MPE BonoActo { get; set; }
        public string EsPasoFinal { get; set; }
        public string Paso { get; set; }
        public string EstadoAADet { get; set; }
        public string Estado { get; set; }
        public string MostrarAprobarActo { get; set; }
        public string MostrarRecurso { get; set; }
    }
}
