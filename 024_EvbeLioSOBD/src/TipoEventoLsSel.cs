/*
 * Binds LsSel to TipoEvento_TSO over CodTipoEvento and TipoEvento, taking AgregarItemTodo from the
 * caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class TipoEventoLsSel : LsSel
    {
        public TipoEventoLsSel(Motor motor, bool agregarItemTodo) : base(motor, "TipoEvento_TSO", "CodTipoEvento", "TipoEvento", false)
        {
            this.AgregarItemTodo = agregarItemTodo;
        }
    }
}
