/*
 * Binds LsSel to CuantificacionRiesgo_TSO over CodCuantificacionRiesgo and Clase, taking
 * AgregarItemTodo from the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class CuantificacionRiesgoLsSel : LsSel
    {
        public CuantificacionRiesgoLsSel(Motor motor, bool agregarItemTodo) : base(motor, "CuantificacionRiesgo_TSO", "CodCuantificacionRiesgo", "Clase", false)
        {
            this.AgregarItemTodo = agregarItemTodo;
        }
    }
}
