/*
 * Binds the LsSel base to EsquemaGrupo_TCL, CodEsquemaGrupo and EsquemaGrupo, with false as the
 * fifth argument.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
	public class EsquemaGrupoLsSel : LsSel
	{
		public EsquemaGrupoLsSel(EVROLIN.HG.BD.Motor MotorBD, bool AgregarItemTodo)
			: base(MotorBD, "EsquemaGrupo_TCL", "CodEsquemaGrupo", "EsquemaGrupo", false)
		{
			// Assigned only after the base constructor has already run.
			this.AgregarItemTodo = AgregarItemTodo;
		}
	}
}
