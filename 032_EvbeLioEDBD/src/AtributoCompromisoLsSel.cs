/*
 * Configures the base LsSel with source Atributo_Teo and columns CODATRIBUTO and ATRIBUTO, then
 * stores the caller's AgregarItemTodo flag.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
    public class AtributoCompromisoLsSel : LsSel
    {

        // Constructor de la clase
        public AtributoCompromisoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "Atributo_Teo", "CODATRIBUTO", "ATRIBUTO", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
