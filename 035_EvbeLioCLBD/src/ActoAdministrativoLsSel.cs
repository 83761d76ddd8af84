/*
 * Sets up an LsSel list over ActoAdministrativo_TH, with CodActoAdministrativo and
 * ActoAdministrativo passed to the base.
 */
namespace EvbeLio.CL.BD
{
    using EVROLIN.HG.BD;

    public class ActoAdministrativoLsSel : LsSel
    {
        public ActoAdministrativoLsSel(Motor MotorBD, bool AgregarItemTodo) :
            base(MotorBD, "ActoAdministrativo_TH", "CodActoAdministrativo", "ActoAdministrativo", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
