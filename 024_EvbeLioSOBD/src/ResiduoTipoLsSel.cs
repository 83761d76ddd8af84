/*
 * Binds LsSel to ResiduoTipo_TSS over CodResiduoTipo and ResiduoTipo, taking AgregarItemTodo from
 * the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class ResiduoTipoLsSel : LsSel
    {
        public ResiduoTipoLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "ResiduoTipo_TSS", "CodResiduoTipo", "ResiduoTipo", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
