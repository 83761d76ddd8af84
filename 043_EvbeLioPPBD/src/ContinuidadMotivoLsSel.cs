/*
 * Subclasses LsSel with fixed base constructor arguments, then copies the caller's AgregarItemTodo
 * flag onto the inherited member.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class ContinuidadMotivoLsSel : LsSel
    {
        public ContinuidadMotivoLsSel(Motor MotorBD, bool AgregarItemTodo) :
            base(MotorBD, "ContinuidadMotivo_TPP", "CodContinuidadMotivo", "ContinuidadMotivo", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
