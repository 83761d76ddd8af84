/*
 * Builds a selection list over OperacionPresupuestal_TCL through the LsSel base, using
 * CodOperacionPresupuestal as the code column and OperacionPresupuestal as the text column.
 */
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    public class OperacionPresupuestalLsSel : LsSel
    {
        public OperacionPresupuestalLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "OperacionPresupuestal_TCL", "CodOperacionPresupuestal", "OperacionPresupuestal", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
