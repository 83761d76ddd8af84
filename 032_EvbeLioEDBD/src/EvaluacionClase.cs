/*
 * Builds an LsSel list over EvaluacionClase_TED with columns CodEvaluacionClase and
 * EvaluacionClase, and sets AgregarItemTodo after the base constructor runs.
 */
using System.Data.SqlClient;
using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
   public class EvaluacionClase : LsSel
     {
         public EvaluacionClase(Motor MotorBD, bool AgregarItemTodo)
             : base(MotorBD, "EvaluacionClase_TED", "CodEvaluacionClase", "EvaluacionClase", false) 
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
