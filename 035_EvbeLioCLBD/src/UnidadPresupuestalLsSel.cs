using EVROLIN.HG.Comun;

using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Pick list of budget units read under alias UP. The code and text columns carry the same
    /// alias, so table and columns must change together.
    /// </summary>
    public class UnidadPresupuestalLsSel : LsSel
    {
        /// <summary>
        /// Crea los valores que tendra el ListSelect
        /// </summary>
        /// <param name="MotorBD"></param>
        /// <param name="AgregarItemTodo"></param>
        public UnidadPresupuestalLsSel(Motor MotorBD, bool AgregarItemTodo) :
            base(MotorBD, "UnidadPresupuestal_TCL UP", "UP.CodUnidadPresupuestal", "UP.UnidadPresupuestal", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
