/*
 * Configures the LsSel base for view EvaluacionActiva_VIED with columns CodEvaluacion and
 * Evaluacion, and passes through the AgregarItemTodo flag.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.EL.BD
{
    public class EvaluacionLsSel : LsSel
    {

        public EvaluacionLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "EvaluacionActiva_VIED", "CodEvaluacion", "Evaluacion", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
