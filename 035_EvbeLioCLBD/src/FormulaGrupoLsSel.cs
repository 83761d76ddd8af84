/*
 * Passes FormulaGrupo_TCL and its CodFormulaGrupo and FormulaGrupo columns to LsSel, letting the
 * caller choose AgregarItemTodo.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    public class FormulaGrupoLsSel : LsSel
    {
        // Constructor
        public FormulaGrupoLsSel(Motor MotorBD, bool AgregarItemTodo
            )
            : base(MotorBD, "FormulaGrupo_TCL", "CodFormulaGrupo", "FormulaGrupo", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
