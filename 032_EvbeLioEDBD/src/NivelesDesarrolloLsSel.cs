/*
 * Builds an LsSel list over NivelDesarrollo_TED, filtered on three codes and ordered by Valor
 * ascending, so codes 1, 2 and 3 give " CodEvaluacionClase = 1 and CodEvaluacionTipo = 2 and
 * CodEvaluacionMotivo = 3".
 */
using System.Data.SqlClient;
using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
   public class NivelesDesarrolloLsSel : LsSel
     {
         public NivelesDesarrolloLsSel(Motor MotorBD, decimal dCodEvaluacionClase, decimal dCodEvaluacionTipo, decimal dCodEvaluacionMotivo, bool AgregarItemTodo)
             : base(MotorBD, "NivelDesarrollo_TED", "Valor", "NivelDesarrollo", " CodEvaluacionClase = " + dCodEvaluacionClase.ToString() + " and CodEvaluacionTipo = " + dCodEvaluacionTipo.ToString() + " and CodEvaluacionMotivo = " + dCodEvaluacionMotivo.ToString(), " Valor asc", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
