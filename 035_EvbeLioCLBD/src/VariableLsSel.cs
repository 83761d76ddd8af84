/*
 * Passes Variable_TCL and its CodVariable and Variable columns to LsSel, letting the caller choose
 * AgregarItemTodo.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    public class VariableLsSel : LsSel
    {
        // Constructor
        public VariableLsSel(Motor MotorBD, bool AgregarItemTodo
            )
            : base(MotorBD, "Variable_TCL", "CodVariable", "Variable", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
