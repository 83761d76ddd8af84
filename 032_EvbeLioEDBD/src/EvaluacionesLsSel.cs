/*
 * Builds an LsSel list over Evaluacion_TED with columns CodEvaluacion and Evaluacion, and copies
 * AgregarItemTodo from the caller.
 */
using System.Data.SqlClient;
using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
    public class EvaluacionesLsSel : LsSel
     {
        public EvaluacionesLsSel(Motor MotorBD, bool AgregarItemTodo)
                : base(MotorBD, "Evaluacion_TED", "CodEvaluacion", "Evaluacion", false) 
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
