/*
 * Configures an LsSel list over EvaluacionMotivo_TED with the CodEvaluacionMotivo and
 * EvaluacionMotivo columns, then copies the caller's AgregarItemTodo flag onto the base.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.ED.BD
{
    public class EvaluacionMotivoLsSel : LsSel
    {
        public EvaluacionMotivoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD,
                   "EvaluacionMotivo_TED",
                   "CodEvaluacionMotivo",
                   "EvaluacionMotivo",                  
                   false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
} 
