/*
 * Binds LsSel to Unidad_TSS over CodUnidad and Unidad, taking AgregarItemTodo from the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class UnidadMedidaLsSel : LsSel
    {
        public UnidadMedidaLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "Unidad_TSS", "CodUnidad", "Unidad", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
