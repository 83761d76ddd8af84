using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    /// <summary> control de listas desplegables  </summary>
    public class SeccionalLsSel : LsSel
    {
        /// <summary> constructor de la clase</summary>
        public SeccionalLsSel(Motor Motor, bool CargarItemTodo)
            : base(Motor, "EMPRESA_TPP", "CODEMPRESA", "EMPRESA", "", "EMPRESA", false)
        {
            // The list always begins with a selection prompt and is sorted by EMPRESA.
            AgregarSeleccionar = true;
        }        
    }
}
