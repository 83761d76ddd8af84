using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    /// <summary> control de listas desplegables  </summary>
    public class ActoAdministrativoLsSel : LsSel
    {
        /// <summary> constructor de la clase</summary>
        public ActoAdministrativoLsSel(Motor motor, bool agregarItemTodo)
            : base(motor, "ActoAdministrativo_TH", "CodActoAdministrativo", "ActoAdministrativo", false)
        {
            // Every row of ActoAdministrativo_TH is listed by code and name; the caller chooses
            // the all item.
            AgregarItemTodo = agregarItemTodo;
        }
    }
}
