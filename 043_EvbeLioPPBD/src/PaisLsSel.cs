using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
  public class PaisLsSel : LsSel
  {
    /// <summary>
    /// Passes the Pais_TH table and its CodPais and Pais columns to LsSel, then stores
    /// AgregarItemTodo.
    /// </summary>
    public PaisLsSel(Motor MotorBD, bool AgregarItemTodo) :
      base(MotorBD, "Pais_TH", "CodPais", "Pais", false)
    {
      this.AgregarItemTodo = AgregarItemTodo;
    }
  }
}
