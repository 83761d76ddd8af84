/*
 * Passes table ActoAdministrativo_TH and columns CodActoAdministrativo and ActoAdministrativo to
 * LsSel, then sets AgregarItemTodo.
 */
namespace EvbeLio.ED.BD
{
    using EVROLIN.HG.BD;

    public class ActoAdministrativoLsSel : LsSel
    {
        public ActoAdministrativoLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "ActoAdministrativo_TH", "CodActoAdministrativo", "ActoAdministrativo", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
