/*
 * Binds LsSel to InstrumentoClase_TSS over CodInstrumentoClase and InstrumentoClase, taking
 * AgregarItemTodo from the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class InstrumentoClaseLsSel : LsSel
    {
        public InstrumentoClaseLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "InstrumentoClase_TSS", "CodInstrumentoClase", "InstrumentoClase", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
