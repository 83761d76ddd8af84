/*
 * One employee general-information result row, identified by evaluation, employee and sequence,
 * with display names and state text.
 */
namespace EvbeLio.ED.Modelo
{
    //Modelo para la info general del empleado
    public class EvaluacionEmpleadoFiltroResultadoEL
    {
        public decimal CodEvaluacion { get; set; }
        public string Evaluacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public string EvaluacionEstado { get; set; }
        public decimal Secuencia { get; set; }
    }
}
