/*
 * Binds the LsSel base to FiaTipo_TCL, CodTipo and Tipo, passing false.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
	public class TipoLsSel : LsSel
	{
		public TipoLsSel(EVROLIN.HG.BD.Motor MotorBD, bool AgregarItemTodo)
			: base(MotorBD, "FiaTipo_TCL", "CodTipo", "Tipo", false)
		{
			// Set once the base constructor has already returned.
			this.AgregarItemTodo = AgregarItemTodo;
		}
	}
}
