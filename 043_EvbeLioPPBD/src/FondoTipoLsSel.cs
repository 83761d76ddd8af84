/*
 * Builds a selection list over FondoTipo_TPP from CodFondoTipo and FondoTipo, passing the caller's
 * AgregarItemTodo flag on to LsSel.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class FondoTipoLsSel : LsSel
    {
        public FondoTipoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "FondoTipo_TPP", "CodFondoTipo", "FondoTipo", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
