using EVROLIN.HG.Comun;

using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Pick list of funding sources read under alias FP. The code and text columns carry the same
    /// alias, so table and columns must change together.
    /// </summary>
    public class FuentePresupuestalLsSel : LsSel
    {
        /// <summary>
        /// Crea los valores que tendra el ListSelect
        /// </summary>
        /// <param name="MotorBD"></param>
        /// <param name="AgregarItemTodo"></param>
        public FuentePresupuestalLsSel(Motor MotorBD, bool AgregarItemTodo) :
            base(MotorBD, "FuentePresupuestal_TCL FP", "FP.CodFuentePresupuestal", "FP.FuentePresupuestal", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
