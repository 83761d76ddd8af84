/*
 * Exposes the ArbolFormato_TH table as a selectable list, optionally with an extra "all" item.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
	public class ArbolFormatoLsSel : EVROLIN.HG.BD.LsSel
	{
		public ArbolFormatoLsSel(Motor MotorBD, bool AgregarItemTodo)
			: base(MotorBD, "ArbolFormato_TH", "CodArbolFormato", "ArbolFormato", false)
		{
			base.AgregarItemTodo = AgregarItemTodo;
		}
	}
}
