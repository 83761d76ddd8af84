/*
 * Binds LsSel to Amenaza_TSS over CodAmenaza and Amenaza, taking AgregarItemTodo from the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class EfectoLsSel : LsSel
    {
        public EfectoLsSel(Motor motor, bool agregarItemTodo) : base(motor, "Amenaza_TSS", "CodAmenaza", "Amenaza", false)
        {
            this.AgregarItemTodo = agregarItemTodo;
        }
    }
}
