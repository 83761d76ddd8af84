/*
 * Binds LsSel to TEMAML_TSS over CODTEMA and TEMA, taking AgregarItemTodo from the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class TemaMLLsSel: LsSel
    {
        public TemaMLLsSel(Motor motor, bool agregarItemTodo) : base(motor, "TEMAML_TSS ", "CODTEMA", "TEMA", false)
        {
            AgregarItemTodo = agregarItemTodo;
        }
    }
}
