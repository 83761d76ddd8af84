/*
 * Binds LsSel to ActoAdministrativo_TH over CodActoAdministrativo and ActoAdministrativo, taking
 * AgregarItemTodo from the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class ActoAdministrativoLsSel : LsSel
    {
        public ActoAdministrativoLsSel(Motor motor, bool agregarItemTodo) : base(motor, "ActoAdministrativo_TH", "CodActoAdministrativo", "ActoAdministrativo", false)
        {
            this.AgregarItemTodo = agregarItemTodo;
        }
    }
}
