namespace EvbeLio.SO.BD
{
	using EVROLIN.HG.BD;
	
	///<summary>
	///Clase de acceso a la base de datos para la funcionalidad GrupoRiesgo.
	///</summary>
	public class GrupoRiesgoBD : BaseBD
	{
		public GrupoRiesgoBD(Motor MotorBD) : base(MotorBD)
		{
		}
		
		/// <summary>
		/// Holds no resources of its own, so disposal passes straight to BaseBD.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
			}
			base.Dispose(disposing);
		}
	}
}
