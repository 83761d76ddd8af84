using EVROLIN.HG.BD;

namespace EvbeLio.BS.BD
{
  //Clase estandar para desplegar los datos de la BD en un combo o listbox
  public class EquipoLsSel : LsSel
  {
   /// <summary>
   /// Fixed table Equipo_TBS, key CodEquipo and text column Equipo go to the base list.
   /// </summary>
   public EquipoLsSel(Motor MotorBD, bool AgregarItemTodo) : 
    base(MotorBD, "Equipo_TBS", "CodEquipo", "Equipo", false) {
        // Set after the base constructor has run, so the base call sees none of it.
        this.AgregarItemTodo = AgregarItemTodo;
   }
  }  
}
