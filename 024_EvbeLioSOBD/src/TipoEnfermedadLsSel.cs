/*
 * Binds LsSel to TipoEnfermedad_TSO over CodTipoEnfermedad and TipoEnfermedad, taking
 * AgregarItemTodo from the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class TipoEnfermedadLsSel : LsSel
    {
        public TipoEnfermedadLsSel(Motor motor, bool agregarItemTodo) : base(motor, "TipoEnfermedad_TSO", "CodTipoEnfermedad", "TipoEnfermedad", false)
        {
            this.AgregarItemTodo = agregarItemTodo;
        }
    }
}
