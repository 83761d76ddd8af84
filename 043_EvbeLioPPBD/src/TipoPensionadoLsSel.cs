using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
  public class TipoPensionadoLsSel : LsSel
  {
    /// <summary>
    /// Passes the PensionadoTipo_TH table and its CodPensionadoTipo and PensionadoTipo columns to
    /// LsSel, then stores AgregarItemTodo.
    /// </summary>
    public TipoPensionadoLsSel(Motor MotorBD, bool AgregarItemTodo) :
      base(MotorBD, "PensionadoTipo_TH", "CodPensionadoTipo", "PensionadoTipo", false)
    {
      this.AgregarItemTodo = AgregarItemTodo;
    }
  }
}
