/*
 * Links two area codes, CODAREAESC and CODAREAESCALARESC, under its own decimal key, with an
 * ACTIVO string.
 */
namespace EvbeLio.HG.Modelo
{
	public class AreaXAreaEscalar_MTH
	{
		#region Propiedades 
		public decimal CODAREAXAREAE { get; set; }
		public decimal CODAREAESC { get; set; }
		public decimal CODAREAESCALARESC { get; set; }
		public string ACTIVO { get; set; }
		#endregion
	}
}
