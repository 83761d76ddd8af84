/*
 * Holds a decimal CODAREAESC plus the AREA, DESCRIPCION and ESFOMAG strings, with no behavior.
 */
namespace EvbeLio.HG.Modelo
{
	public class AreaEscalamiento_MTH
	{
		#region Propiedades 
		public decimal CODAREAESC { get; set; }
		public string AREA { get; set; }
		public string DESCRIPCION { get; set; }
		public string ESFOMAG { get; set; }
		#endregion
	}
}
