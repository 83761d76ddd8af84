/*
 * Configures the LsSel base with CosteoProceso_TCL, CodCosteoProceso and CosteoProceso, and sets
 * its AgregarItemTodo property.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    public class CosteoProcesoLsSel : LsSel
    {
        public CosteoProcesoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "CosteoProceso_TCL", "CodCosteoProceso", "CosteoProceso", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
