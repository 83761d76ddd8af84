using EVROLIN.HG.BD;

namespace EvbeLio.BS.BD
{
    /// <summary> control de listas desplegables  </summary>
    public class ModalidadLsSel : LsSel
    {
        /// <summary> constructor de la clase</summary>
        public ModalidadLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "ModalidadG_TBS", "CodModalidad", "Modalidad", false)
        {

            // Every row of ModalidadG_TBS is listed; the caller decides whether an all item is
            // added.
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
