/*
 * Configures an LsSel over AusenciaEstado_TSS, with code CodAusenciaEstado and text
 * AusenciaEstado, taking AgregarItemTodo from the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SS.BD
{
    public class AusenciaEstadoLsSel : LsSel
    {
        public AusenciaEstadoLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "AusenciaEstado_TSS", "CodAusenciaEstado", "AusenciaEstado", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
