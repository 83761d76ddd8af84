/*
 * Two list selectors built on LsSel, one for activity types and one for states ordered by
 * CODESTADO descending, each passing its AgregarItemTodo choice through to the base.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.BS.BD
{
    public class ActividadTipoLsSel : LsSel
    {
        public ActividadTipoLsSel(Motor MotorBD, bool AgregarItemTodo): base(MotorBD, "ActividadTipo_TBS", "CodActividadTipo", "ActividadTipo", false)
        {
			base.AgregarItemTodo = AgregarItemTodo;
		}
    }
    public class ActividadEstadoLsSel : LsSel
    {
        public ActividadEstadoLsSel(Motor MotorBD, bool AgregarItemTodo): base(MotorBD, "Estado_TBS", "CodEstado", "Estado", string.Empty, "CODESTADO DESC", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
