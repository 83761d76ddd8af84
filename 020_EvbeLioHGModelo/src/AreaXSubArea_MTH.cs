/*
 * Pairs an area code with a sub-area code under its own decimal key.
 */
namespace EvbeLio.HG.Modelo
{
	public class AreaXSubArea_MTH
	{
		#region Propiedades 
		public decimal CODAREAXSUBAESC { get; set; }
		public decimal CODAREAESC { get; set; }
		public decimal CODSUBAREAESC { get; set; }
		#endregion
	}
}
