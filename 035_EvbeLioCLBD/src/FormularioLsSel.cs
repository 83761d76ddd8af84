/*
 * Binds the LsSel base to FiaFormulario_VRCL, PeriodoSecFormulario and PeriodoFormulario, with
 * false as the fifth argument.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
	public class FormularioLsSel : LsSel
	{
		public FormularioLsSel(EVROLIN.HG.BD.Motor MotorBD, bool AgregarItemTodo)
			: base(MotorBD, "FiaFormulario_VRCL", "PeriodoSecFormulario", "PeriodoFormulario", false)
		{
			// The base constructor has finished before this assignment.
			this.AgregarItemTodo = AgregarItemTodo;
		}
	}
}
