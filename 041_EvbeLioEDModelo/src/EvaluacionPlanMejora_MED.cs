using System;

namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Fila de EVALUACIONPLANMEJORA_TED: una accion del plan de mejora de un evaluado.
    /// </summary>
    public class EvaluacionPlanMejora_MED
    {
        public decimal CODEVALUACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal SECUENCIA { get; set; }
        public decimal CODEVALUACIONPLANMEJORA { get; set; }
    }
}
