/*
 * Binds the LsSel base to FiaModo_TCL, CodModo and Modo, passing false.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
	public class ModoLsSel : LsSel
	{
		public ModoLsSel(EVROLIN.HG.BD.Motor MotorBD, bool AgregarItemTodo)
			: base(MotorBD, "FiaModo_TCL", "CodModo", "Modo", false)
		{
			// Set once the base constructor has already returned.
			this.AgregarItemTodo = AgregarItemTodo;
		}
	}
}
