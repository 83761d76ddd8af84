using EVROLIN.HG.BD;

namespace EvbeLio.BS.BD
{
    /// <summary> control de listas desplegables  </summary>
    public class PoblacionObjetoLsSel : LsSel
    {
        /// <summary> constructor de la clase</summary>
        public PoblacionObjetoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "PoblacionObjetoG_TBS A", "A.CodPoblacionObjeto", "A.PoblacionObjeto", false)
        {

            // The alias A qualifies both columns; the caller decides whether an all item is added.
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
