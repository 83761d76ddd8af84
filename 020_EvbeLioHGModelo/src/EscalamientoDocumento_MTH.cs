/*
 * Describes a document attached to an escalation code: a type code, the stored and original names,
 * a RUTA path, and an ESVALIDO string.
 */
namespace EvbeLio.HG.Modelo
{
	public class EscalamientoDocumento_MTH
	{
		#region Propiedades 
		public decimal CODESCALAMIENTO { get; set; }
		public decimal CODTIPODOCUMENTO { get; set; }
		public string NOMBRE { get; set; }
		public string NOMBREORIGINAL { get; set; }
		public string RUTA { get; set; }		
		public string ESVALIDO { get; set; }
		#endregion
	}
}
