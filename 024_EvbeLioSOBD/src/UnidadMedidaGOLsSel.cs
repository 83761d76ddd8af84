/*
 * Binds LsSel to UNIDADMEDIDAGO_TSS over CODUNIDAD and UNIDADMEDIDA, taking AgregarItemTodo from
 * the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class UnidadMedidaGOLsSel: LsSel
    {
        public UnidadMedidaGOLsSel(Motor motor, bool agregarItemTodo) : base(motor, "UNIDADMEDIDAGO_TSS ", "CODUNIDAD", "UNIDADMEDIDA", false)
        {
            AgregarItemTodo = agregarItemTodo;
        }
    }
}
