using System;

namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Fila de EVALUACIONMOTIVOCAMBIO_TED: un motivo de cambio registrado en la evaluacion de un empleado.
    /// </summary>
    public class EvaluacionMotivoCambio_MED
    {
        public decimal CODEVALUACIONMOTIVOCAMBIO { get; set; }
        public decimal CODEVALUACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal SECUENCIA { get; set; }
    }
}
