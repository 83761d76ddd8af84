/*
 * A plain holder of three strings, Controlador, Accion and IdControl, with no logic.
 */
namespace EvbeLio.HG.Modelo
{
	public class AccionAutorizada_M
	{
		#region Propiedades 
		public string Controlador { get; set; }
		public string Accion { get; set; }
		public string IdControl { get; set; }
		#endregion
	}
}
