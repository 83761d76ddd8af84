/*
 * Holds a connection code, a CONEXIONENTIDAD string and an ACTIVO string.
 */
namespace EvbeLio.HG.Modelo
{
	public class ConexionEntidad_MTH
	{
		#region Propiedades 
		public string CODCONEXION { get; set; }
		public string CONEXIONENTIDAD { get; set; }
		public string ACTIVO { get; set; }
		#endregion
	}
}
