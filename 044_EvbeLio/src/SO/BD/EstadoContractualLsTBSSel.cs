using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    /// <summary> control de listas desplegables  </summary>
    public class EstadoContractualLsTBSSel : LsSel
    {
        /// <summary> constructor de la clase</summary>
        public EstadoContractualLsTBSSel(Motor motor, bool agregarItemTodo)
            : base(motor, "ESTADOCONTRACTCON_TBS", "CodEstado", "Estado", false)
        {
            // Rows of ESTADOCONTRACTCON_TBS are listed without a filter; the caller decides
            // whether an all item is added.
            AgregarItemTodo = agregarItemTodo;
        }
    }
}
