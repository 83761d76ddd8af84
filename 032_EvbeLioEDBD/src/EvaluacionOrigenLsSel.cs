/*
 * Configures an LsSel list over EVALUACIONORIGEN_TED with the CODEVALUACIONORIGEN and
 * EVALUACIONORIGEN columns, then copies the caller's AgregarItemTodo flag onto the base.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.ED.BD
{
    public class EvaluacionOrigenLsSel : LsSel
    {
        public EvaluacionOrigenLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD,
                   "EVALUACIONORIGEN_TED",
                   "CODEVALUACIONORIGEN",
                   "EVALUACIONORIGEN",
                   false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
} 
