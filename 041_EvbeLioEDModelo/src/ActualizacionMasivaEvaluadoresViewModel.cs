/*
 * Data holders for reassigning evaluators. DatosEvaluadores carries an evaluation, a sequence, and
 * the current and new evaluator codes. The view model pairs those codes with display names.
 * ParamActualizacionEvaluadorGerentes bundles the three codes as call parameters.
 */
namespace EvbeLio.ED.Modelo
{
    public class DatosEvaluadores
    {
        public  decimal CodEvaluacion { get; set; }
        public decimal CodEvaluadorActual { get; set; }
        public decimal Secuencia { get; set; }
        public  decimal CodEvaluadorNuevo { get; set; }
    }

    public class ActualizacionMasivaEvaluadoresViewModel
    {
        public decimal CodEvaluacion { get; set; }
        public string Evaluacion { get; set; }
        public decimal CodEvaluadorActual { get; set; }
        public string EvaluadorActual { get; set; }
        public decimal CodEvaluadorNuevo { get; set; }
        public string EvaluadorNuevo { get; set; }
    }

    public class ParamActualizacionEvaluadorGerentes
    {
        public decimal CodEvaluacion { get; set; }
        public decimal CodEvaluadorActual { get; set; }
        public decimal CodEvaluadorNuevo { get; set; }

        /// <summary>
        /// The parameterless constructor leaves all three codes at zero. It keeps the type
        /// buildable by serializers and object initializers, which the three-argument constructor
        /// alone would prevent.
        /// </summary>
        public ParamActualizacionEvaluadorGerentes() { }

        /// <summary>
        /// Takes the arguments in the order evaluation, current evaluator, new evaluator. Passing
        /// the last two swapped would describe the opposite reassignment.
        /// </summary>
        public ParamActualizacionEvaluadorGerentes(decimal codEvaluacion, decimal codEvaluadorActual, decimal codEvaluadorNuevo)
        {
            this.CodEvaluacion = codEvaluacion;
            this.CodEvaluadorActual = codEvaluadorActual;
            this.CodEvaluadorNuevo = codEvaluadorNuevo;
        }
    }
}
