using System;

namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Pantalla del plan de mejora de un gerente (GerentesPlanMejoraELController, EvaluacionPlanMejoraPrc); sin
    /// CodEvaluacionPlanMejora es uno nuevo. Puntaje es el total calificado (EvaluacionCalificarPrc.ObtenerPuntajeTotal).
    /// </summary>
    public class PlanMejoraGerentesViewModel
    {
        public decimal CodEvaluacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal Secuencia { get; set; }
        public decimal? CodEvaluacionPlanMejora { get; set; }
        public decimal Puntaje { get; set; }
        public DateTime FechaElaboracion { get; set; }
        public DateTime FechaCumplimiento { get; set; }
        public string AccionesMejora { get; set; }
    }
}
