/*
 * Configures the base LsSel over AtributosCargo_VIED, with columns CodAtributo and Atributo, and
 * keeps the caller's AgregarItemTodo flag.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
    public class AtributoLsSel : LsSel
    {

        // Constructor de la clase
        public AtributoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "AtributosCargo_VIED", "CodAtributo", "Atributo",false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
