/*
 * Passes the ActoAdministrativo_TH table and its CodActoAdministrativo and ActoAdministrativo
 * columns to LsSel, then stores the caller's AgregarItemTodo flag.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
  public class ActoAdministrativoLsSel : LsSel
  {
    public ActoAdministrativoLsSel(Motor MotorBD, bool AgregarItemTodo) :
      base(MotorBD, "ActoAdministrativo_TH", "CodActoAdministrativo", "ActoAdministrativo", false)
    {
      this.AgregarItemTodo = AgregarItemTodo;
    }
  }
}
