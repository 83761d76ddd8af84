/*
 * Binds LsSel to ProgramaPlanSegSal_TSO over CodPrograma and Programa, taking AgregarItemTodo from
 * the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class ProgramaLsSel : LsSel
    {
        public ProgramaLsSel(Motor motor, bool AgregarItemTodo) : base(motor, "ProgramaPlanSegSal_TSO", "CodPrograma", "Programa", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
