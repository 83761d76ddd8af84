namespace EvbeLio.PP.BD
{
	using EVROLIN.HG.BD;

	/// <summary>
	/// Selección para llenar la lista de seleccion de Grupo de Esquema
	/// </summary>
	public class EsquemaGrupoLsSel : LsSel
	{
		/// <summary>
		/// Reads EsquemaGrupo_TCL using columns CodEsquemaGrupo and EsquemaGrupo; the flag is
		/// always false.
		/// </summary>
		public EsquemaGrupoLsSel(Motor MotorBD)
			: base(MotorBD, "EsquemaGrupo_TCL", "CodEsquemaGrupo", "EsquemaGrupo", false)
		{ }
	}
}
