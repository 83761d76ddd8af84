using EVROLIN.HG.Comun;

using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Pick list of budget states, with code and text taken from CodPresupuestoEstado and
    /// PresupuestoEstado in PresupuestoEstado_TCL.
    /// </summary>
    public class PresupuestoEstadoLsSel : LsSel
    {
        /// <summary>
        /// Crea los valores que tendra el ListSelect
        /// </summary>
        /// <param name="MotorBD"></param>
        /// <param name="AgregarItemTodo"></param>
        public PresupuestoEstadoLsSel(Motor MotorBD, bool AgregarItemTodo) :
            base(MotorBD, "PresupuestoEstado_TCL", "CodPresupuestoEstado", "PresupuestoEstado", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
