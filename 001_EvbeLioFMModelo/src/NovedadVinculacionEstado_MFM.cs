/*
 * One decimal code and its NOVEDADVINCULACIONESTADO name; no logic.
 */
namespace EvbeLio.FM.Modelo
{
	public class NovedadVinculacionEstado_MFM
	{
		public decimal CODNOVEDADVINCULACIONESTADO{ get; set; }
		public string NOVEDADVINCULACIONESTADO{ get; set; }
	}
}
