/*
 * Configures the base LsSel over AtributoTipo_TEO, with columns CodAtributoTipo and AtributoTipo,
 * then stores the caller's AgregarItemTodo flag.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
    public class AtributoTipoLsSel : LsSel
    {

        // Constructor de la clase
        public AtributoTipoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "AtributoTipo_TEO", "CodAtributoTipo", "AtributoTipo",false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
