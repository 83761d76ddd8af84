using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
  public class ModalidadAcademicaLsSel : LsSel
  {
    /// <summary>
    /// Passes the ModalidadAcademica_TPP table and its CodModalidadAcademica and ModalidadAcademica
    /// columns to LsSel, then stores the caller's AgregarItemTodo flag.
    /// </summary>
    public ModalidadAcademicaLsSel(Motor MotorBD, bool AgregarItemTodo) :
      base(MotorBD, "ModalidadAcademica_TPP", "CodModalidadAcademica", "ModalidadAcademica", false)
    {
      this.AgregarItemTodo = AgregarItemTodo;
    }
  }
}
