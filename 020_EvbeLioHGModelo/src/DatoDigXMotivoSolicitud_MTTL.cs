/*
 * Pairs CODMOTIVOSOLICITUD with CODTIPODATODIGITAL and an ESOBLIGATORIO string, with no logic.
 */
namespace EvbeLio.HG.Modelo
{
	public class DatoDigXMotivoSolicitud_MTTL
	{
		#region Propiedades 
		public decimal CODMOTIVOSOLICITUD { get; set; }
		public decimal CODTIPODATODIGITAL { get; set; }
		public string ESOBLIGATORIO { get; set; }
		#endregion
	}
}
