/*
 * Binds LsSel to TareaXActividad_TSO over CodTarea and Tarea, taking AgregarItemTodo from the
 * caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class TareaXActividadLsSel : LsSel
    {
        public TareaXActividadLsSel(Motor motor, bool agregarItemTodo) : base(motor, "TareaXActividad_TSO", "CodTarea", "Tarea", false)
        {
            this.AgregarItemTodo = agregarItemTodo;
        }
    }
}
