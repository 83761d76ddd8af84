/*
 * Builds an LsSel list over EvaluacionInterpretacion_TED with columns CodEvaluacionInterpretacion
 * and EvaluacionInterpretacion, and sets AgregarItemTodo only after the base constructor has run.
 */
using System.Data.SqlClient;
using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
   public class EvaluacionInterpretacionLsSel : LsSel
    {
        public EvaluacionInterpretacionLsSel(Motor MotorBD, bool AgregarItemTodo)
                : base(MotorBD, "EvaluacionInterpretacion_TED", "CodEvaluacionInterpretacion", "EvaluacionInterpretacion", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
