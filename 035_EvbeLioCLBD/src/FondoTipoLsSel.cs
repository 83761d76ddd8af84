/*
 * Sets up its LsSel base with the table FondoTipo_TPP and the columns CodFondoTipo and FondoTipo,
 * then sets AgregarItemTodo from the caller's flag.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.CL.BD
{
    public class FondoTipoLsSel : LsSel
    {
        public FondoTipoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "FondoTipo_TPP", "CodFondoTipo", "FondoTipo", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
