namespace EvbeLio.PP.BD
{
	using EVROLIN.HG.BD;

	/// <summary>
	/// Selección para llenar la lista de seleccion de Grupo Esquema Det
	/// </summary>
	public class EsquemaGrupoDetLsSel : LsSel
	{
		/// <summary>
		/// Both columns passed are codes; no descriptive name column is used here.
		/// </summary>
		public EsquemaGrupoDetLsSel(Motor MotorBD)
			: base(MotorBD, "ESQUEMAGRUPODET_TCL", "CodEsquemaGrupo", "CodEsquema", false)
		{ }
	}
}
