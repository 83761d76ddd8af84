/*
 * Binds LsSel to TIPOINDICADORGO_TSS over CODTIPOINDICADOR and TIPOINDICADOR, taking
 * AgregarItemTodo from the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class TipoIndicadorGOLsSel: LsSel
    {
        public TipoIndicadorGOLsSel(Motor motor, bool agregarItemTodo) : base(motor, "TIPOINDICADORGO_TSS ", "CODTIPOINDICADOR", "TIPOINDICADOR", false)
        {
            AgregarItemTodo = agregarItemTodo;
        }
    }
}
