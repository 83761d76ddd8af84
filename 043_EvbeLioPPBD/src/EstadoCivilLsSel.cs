using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
  public class EstadoCivilLsSel : LsSel
  {
    /// <summary>
    /// Passes the EstadoCivil_TPP table and its CodEstadoCivil and EstadoCivil columns to LsSel,
    /// then stores AgregarItemTodo.
    /// </summary>
    public EstadoCivilLsSel(Motor MotorBD, bool AgregarItemTodo) :
      base(MotorBD, "EstadoCivil_TPP", "CodEstadoCivil", "EstadoCivil", false)
    {
      this.AgregarItemTodo = AgregarItemTodo;
    }
  }
}
