/*
 * Binds LsSel to InstrumentoTipoClase_TSS over CodInstrumentoTipoClase and InstrumentoTipoClase,
 * taking AgregarItemTodo from the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class InstrumentoTipoClaseLsSel : LsSel
    {
        public InstrumentoTipoClaseLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "InstrumentoTipoClase_TSS", "CodInstrumentoTipoClase", "InstrumentoTipoClase", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
