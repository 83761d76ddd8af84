using EVROLIN.HG.BD;

namespace EvbeLio.BS.BD
{
    /// <summary> control de listas desplegables  </summary>
    public class EntidadLsSel : LsSel
    {
        /// <summary> constructor de la clase</summary>
        public EntidadLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "Terceros_TCL", "CodTercero", "Tercero",
                  "",
                  "Tercero ASC", false)
        {

            // With an empty filter every row of Terceros_TCL is listed, sorted by Tercero
            // ascending.
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
