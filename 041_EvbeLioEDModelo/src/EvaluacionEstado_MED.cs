/*
 * Evaluation state catalog entry: a code, its name and a numeric OPCIONES value.
 */
namespace EvbeLio.ED.Modelo
{
    public class EvaluacionEstado_MED
    {
        public decimal CODEVALUACIONESTADO { get; set; }
        public string EVALUACIONESTADO { get; set; }
        public decimal OPCIONES { get; set; }
    }
}
