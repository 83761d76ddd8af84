/*
 * Binds LsSel to CentroTrabajo_TSS over CodCentroTrabajo and CentroTrabajo, taking AgregarItemTodo
 * from the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class CentroTrabajoLsSel: LsSel
    {
        public CentroTrabajoLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "CentroTrabajo_TSS", "CodCentroTrabajo", "CentroTrabajo", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
