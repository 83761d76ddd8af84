using EVROLIN.HG.BD;

namespace EvbeLio.BS.BD
{
  //Clase estandar para desplegar los datos de la BD en un combo o listbox
  public class TipoDocumentoLsSel : LsSel
  {
   /// <summary>
   /// Fixed table TipoDocumento_TPP, key CodTipoDocumento and text column TipoDocumento go to the
   /// base list.
   /// </summary>
   public TipoDocumentoLsSel(Motor MotorBD, bool AgregarItemTodo) : 
    base(MotorBD, "TipoDocumento_TPP", "CodTipoDocumento", "TipoDocumento", false) {
        // Set after the base constructor has run, so the base call sees none of it.
        this.AgregarItemTodo = AgregarItemTodo;
   }
  }  
}
