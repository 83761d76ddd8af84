using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    /// <summary> control de listas desplegables  </summary>
    public class DatoDigitalLsSel : LsSel
    {
        /// <summary> constructor de la clase</summary>
        public DatoDigitalLsSel(Motor motor, bool agregarItemTodo)
            : base(motor, "DatoDigital_TPP", "CodDatoDigital", "DatoDigital", false)
        {
            // Every row of DatoDigital_TPP is listed; the caller decides whether an all item is
            // added.
            AgregarItemTodo = agregarItemTodo;
        }
    }
}
