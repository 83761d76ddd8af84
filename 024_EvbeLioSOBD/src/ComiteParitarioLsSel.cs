/*
 * Binds LsSel to ComiteParitario_TSS over CodComiteParitario and ComiteParitario, taking
 * AgregarItemTodo from the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class ComiteParitarioLsSel : LsSel
    {
        public ComiteParitarioLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "ComiteParitario_TSS", "CodComiteParitario", "ComiteParitario", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
