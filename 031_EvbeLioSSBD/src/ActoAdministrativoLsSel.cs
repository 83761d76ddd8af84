/*
 * Configures an LsSel over ActoAdministrativo_TH, keyed by CodActoAdministrativo and showing
 * ActoAdministrativo, with caller-chosen AgregarItemTodo.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SS.BD
{
    public class ActoAdministrativoLsSel : LsSel
    {

        public ActoAdministrativoLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD,"ActoAdministrativo_TH", "CodActoAdministrativo", "ActoAdministrativo",false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
