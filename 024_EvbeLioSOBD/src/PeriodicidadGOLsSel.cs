/*
 * Binds LsSel to PERIODICIDADMEDICIONGO_TSS over CODPERIODICIDAD and PERIODICIDADMEDICION, taking
 * AgregarItemTodo from the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class PeriodicidadGOLsSel: LsSel
    {
        public PeriodicidadGOLsSel(Motor motor, bool agregarItemTodo) : base(motor, "PERIODICIDADMEDICIONGO_TSS ", "CODPERIODICIDAD", "PERIODICIDADMEDICION", false)
        {
            AgregarItemTodo = agregarItemTodo;
        }
    }
}
