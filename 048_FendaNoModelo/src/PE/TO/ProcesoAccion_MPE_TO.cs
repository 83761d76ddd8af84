/*
 * Transition row: from a step and a step state it gives a next step, which may be null, and a
 * resulting prestacion state.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class ProcesoAccion_MPE_TO
    {
		public decimal CODPROCESOACCION { get; set; }
		public decimal CODPROCESOPASO { get; set; }
		public decimal CODESTADOPASO { get; set; }
		public decimal? CODPROCESOPASOSIGUIENTE { get; set; }
		public decimal CODESTADOPRESTACION { get; set; }
    }
}
