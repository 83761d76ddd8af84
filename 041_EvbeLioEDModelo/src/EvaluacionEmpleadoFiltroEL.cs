/*
 * Search criteria for employee general-information queries. Only the employee code is nullable, so
 * CodEvaluacionFiltro and CodEvaluador are zero when unset.
 */
namespace EvbeLio.ED.Modelo
{
    //Filtro de consultas de info general de empleado
    public class EvaluacionEmpleadoFiltroEL
    {
        public decimal CodEvaluacionFiltro { get; set; }
        public decimal? CodEmpleadoFiltro { get; set; }
        public string EmpleadoFiltro { get; set; }
        public decimal CodEvaluador { get; set; }
        /// <summary>
        /// The dates arrive as strings, so their format and parsing are up to the consumer.
        /// </summary>
        public string FechaConcertacion { get; set; }
        public string FechaSeguimiento1 { get; set; }
        public string FechaSeguimiento2 { get; set; }
        public string FechaCalificacion1 { get; set; }
        public string FechaCalificacion2 { get; set; }
    }
}
