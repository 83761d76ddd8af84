using EVROLIN.HG.BD;

namespace EvbeLio.BS.BD
{
    /// <summary> control de listas desplegables  </summary>
    public class ActividadEstadoPLsSel : LsSel
    {
        /// <summary> constructor de la clase</summary>
        public ActividadEstadoPLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "EstadoG_TBS", "CodEstado", "Estado",
                  "ACTIVO = 'A'",
                  "Estado DESC", false)
        {

            // Only rows with ACTIVO = 'A' are listed, ordered by Estado descending; the all item
            // is optional.
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
