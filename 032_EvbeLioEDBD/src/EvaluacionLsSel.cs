/*
 * Configures an LsSel list over EvaluacionActiva_VIED with the CodEvaluacion and Evaluacion
 * columns, then copies the caller's AgregarItemTodo flag onto the base.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.ED.BD
{
    public class EvaluacionLsSel : LsSel
    {
        public EvaluacionLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD,
                   "EvaluacionActiva_VIED",
                   "CodEvaluacion",
                   "Evaluacion",
                   false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
} 
