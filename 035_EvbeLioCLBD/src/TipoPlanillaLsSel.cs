/*
 * Binds the LsSel base to FiaPlanillaTipo_TCL, CodPlanillaTipo and PlanillaTipo, with false as the
 * fifth argument.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
	public class TipoPlanillaLsSel: LsSel
	{
		public TipoPlanillaLsSel(EVROLIN.HG.BD.Motor MotorBD, bool AgregarItemTodo)
			: base(MotorBD, "FiaPlanillaTipo_TCL", "CodPlanillaTipo", "PlanillaTipo", false)
		{
			// Assigned only after the base constructor has already run.
			this.AgregarItemTodo = AgregarItemTodo;
		}
	}
}
