/*
 * Passes the AccionTipo_TPP table and its CodAccionTipo and AccionTipo columns to LsSel, then
 * stores AgregarItemTodo.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
  public class AccionTipoLsSel : LsSel
  {
    public AccionTipoLsSel(Motor MotorBD, bool AgregarItemTodo) :
      base(MotorBD, "AccionTipo_TPP", "CodAccionTipo", "AccionTipo", false)
    {
      this.AgregarItemTodo = AgregarItemTodo;
    }
  }
}
