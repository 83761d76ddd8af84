namespace EvbeLio.PP.BD
{
	using EVROLIN.HG.BD;

	/// <summary>
	/// Selección para llenar la lista de seleccion de Subconjunto Det
	/// </summary>
	public class SubConjuntoDetLsSel : LsSel
	{
		/// <summary>
		/// The fixed filter keeps only rows of subset SBTEGR, so no other subset appears.
		/// </summary>
		public SubConjuntoDetLsSel(Motor MotorBD)
			: base(MotorBD, "SUBCONJUNTODET_TH", "CODANTECESOR", "CODPERMITIDO", "CODSUBCONJUNTO = 'SBTEGR'", "CODANTECESOR", false)
		{ }
	}
}
