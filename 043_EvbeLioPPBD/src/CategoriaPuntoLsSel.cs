using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Lista de selección de la tabla [CategoriaPunto_TPP]
    /// </summary>
    public class CategoriaPuntoLsSel : LsSel
    {
        /// <summary>
        /// Configura la consulta a ejecutar
        /// </summary>
        public CategoriaPuntoLsSel(Motor MotorBD, bool AgregarItemTodo)
            :base(MotorBD, "CategoriaPunto_TPP", "CodCategoriaPunto", "CategoriaPunto", false)
        {
            // Assigned after the base constructor runs, so that constructor sees the property's
            // previous value.
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
