using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    /// <summary> control de listas desplegables  </summary>
    public class TipoNovedadTBSLsSel : LsSel
    {
        /// <summary> constructor de la clase</summary>
        public TipoNovedadTBSLsSel(Motor motor, bool agregarItemTodo)
            : base(motor, "TIPONOVEDADCON_TBS", "CodTipoNovedad", "TipoNovedad", false)
        {
            // Rows of TIPONOVEDADCON_TBS are listed without a filter; the all item is the caller's
            // choice.
            AgregarItemTodo = agregarItemTodo;
        }
    }
}
