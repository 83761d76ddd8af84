/*
 * One decimal code and its ESTADOASIGNADO name; no logic.
 */
namespace EvbeLio.FM.Modelo
{
	public class EstadoAsignado_MFM
	{
		public decimal CODESTADOASIGNADO{ get; set; }
		public string ESTADOASIGNADO{ get; set; }
	}
}
