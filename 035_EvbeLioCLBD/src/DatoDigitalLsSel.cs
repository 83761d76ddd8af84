/*
 * Sets up an LsSel over DatoDigital_TPP with CodDatoDigital, DatoDigital and false, then stores
 * the caller's AgregarItemTodo choice.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    public class DatoDigitalLsSel : LsSel
    {
        public DatoDigitalLsSel(Motor motor, bool agregarItemTodo)
            : base(motor, "DatoDigital_TPP", "CodDatoDigital", "DatoDigital", false)
        {
            AgregarItemTodo = agregarItemTodo;
        }
    }
}
