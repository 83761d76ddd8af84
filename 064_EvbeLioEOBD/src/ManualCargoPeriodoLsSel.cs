/*
 * Supplies a selection list of Periodo values from ManualCargoPeriodo_VICL, ordered descending by
 * the first column, optionally with an all item.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.EO.BD
{
	public class ManualCargoPeriodoLsSel : LsSel
	{
		public ManualCargoPeriodoLsSel(Motor MotorBD,bool AgregarItemTodo) 
			: base(MotorBD, "ManualCargoPeriodo_VICL", "Periodo", "Periodo", false)
		{
			base.AgregarItemTodo = AgregarItemTodo;
			base.ColsOrden = " 1 desc";
		}
	}
}
