using EVROLIN.HG.BD;

namespace EvbeLio.SS.BD
{
	/// <summary>
	/// Provee acceso a los datos de la tabla EntidadProgramaSalud_TSS para su uso en un LsSel.
	/// </summary>
    public class EntidadProgramaSaludLsSel : LsSel
    {
      /// <summary>
      /// This supplies the table, key column and display column for the selection list.
      /// </summary>
      public EntidadProgramaSaludLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "EntidadProgramaSalud_TSS", "CodEntidadProgramaSalud", "EntidadProgramaSalud", false)
      {
         // This is set after the base constructor runs, so the base constructor sees its own
         // default.
         base.AgregarItemTodo = AgregarItemTodo;
      }
    }
}
