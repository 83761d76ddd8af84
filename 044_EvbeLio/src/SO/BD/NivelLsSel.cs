using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    /// <summary> control de listas desplegables  </summary>
    public class NivelLsSel : LsSel
    {
        /// <summary> constructor de la clase</summary>
        public NivelLsSel(Motor motor, bool agregarItemTodo)
            : base(motor, "PLANBIENESTARNIVELG_TBS", "CodNivel", "Nivel", false)
        {
            // Rows of PLANBIENESTARNIVELG_TBS are listed without a filter; the all item is the
            // caller's choice.
            AgregarItemTodo = agregarItemTodo;
        }
    }
}
