/*
 * Binds LsSel to TIPOINDICADORACTIVIDAD_TSS over CODTIPOINDICADORACTIVIDAD and
 * TIPOINDICADORACTIVIDAD, taking AgregarItemTodo from the caller.
 */
using EVROLIN.HG.BD;
namespace EvbeLio.SO.BD
{
    public class TipoIndicadorActividadLsSel : LsSel
    {
        public TipoIndicadorActividadLsSel(Motor motor, bool agregarItemTodo) : base(motor, "TIPOINDICADORACTIVIDAD_TSS ", "CODTIPOINDICADORACTIVIDAD", "TIPOINDICADORACTIVIDAD", false)
        {
            AgregarItemTodo = agregarItemTodo;
        }
    }
}
