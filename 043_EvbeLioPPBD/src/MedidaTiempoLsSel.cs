using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
  public class MedidaTiempoLsSel : LsSel
  {
    /// <summary>
    /// Passes the MedidaTiempo_TH table and its CodMedidaTiempo and MedidaTiempo columns to LsSel,
    /// then stores AgregarItemTodo.
    /// </summary>
    public MedidaTiempoLsSel(Motor MotorBD, bool AgregarItemTodo) :
      base(MotorBD, "MedidaTiempo_TH", "CodMedidaTiempo", "MedidaTiempo", false)
    {
      this.AgregarItemTodo = AgregarItemTodo;
    }
  }
}
