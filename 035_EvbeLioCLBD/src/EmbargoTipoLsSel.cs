/*
 * Builds a selection list of embargo types from EmbargoTipo_TCL over columns CodEmbargoTipo and
 * EmbargoTipo, with no condition set.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.CL.BD
{
    public class EmbargoTipoLsSel : LsSel
    {
        #region Constructores
        public EmbargoTipoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "EmbargoTipo_TCL", "CodEmbargoTipo", "EmbargoTipo", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
        #endregion
    }
}
