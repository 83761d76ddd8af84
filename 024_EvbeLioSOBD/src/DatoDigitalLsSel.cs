/*
 * Binds LsSel to DatoDigital_TPP over CodDatoDigital and DatoDigital, taking AgregarItemTodo from
 * the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class DatoDigitalLsSel : LsSel
    {
        public DatoDigitalLsSel(Motor motor, bool agregarItemTodo) : base(motor, "DatoDigital_TPP", "CodDatoDigital", "DatoDigital", false)
        {
            this.AgregarItemTodo = agregarItemTodo;
        }
    }
}
