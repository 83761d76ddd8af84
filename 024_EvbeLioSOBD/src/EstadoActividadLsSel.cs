/*
 * Binds LsSel to EstadoActividad_TSO over CodEstadoActividad and EstadoActividad, taking
 * AgregarItemTodo from the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class EstadoActividadLsSel : LsSel
    {
        public EstadoActividadLsSel(Motor motor, bool AgregarItemTodo) : base(motor, "EstadoActividad_TSO", "CodEstadoActividad", "EstadoActividad", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
