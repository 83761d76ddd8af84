/*
 * Binds LsSel to GradoToxicidad_TSS over CodGradoToxicidad and GradoToxicidad, taking
 * AgregarItemTodo from the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class GradoToxicidadLsSel : LsSel
    {
        public GradoToxicidadLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "GradoToxicidad_TSS", "CodGradoToxicidad", "GradoToxicidad", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
