/*
 * Binds LsSel to TipoControl_TSO over CodTipoControl and TipoControl, taking AgregarItemTodo from
 * the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class TipoControlLsSel : LsSel
    {
        public TipoControlLsSel(Motor motor, bool AgregarItemTodo) : base(motor, "TipoControl_TSO", "CodTipoControl", "TipoControl", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
