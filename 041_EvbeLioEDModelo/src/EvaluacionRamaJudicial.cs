namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Un evaluado de la rama judicial: su fila de EVALUACIONEMPLEADO3_TED (EvaluacionEmpleado3Prc.ObtenerEvaluadosRamaJudicial).
    /// </summary>
    public class EvaluacionRamaJudicial
    {
        public EvaluacionEmpleado3_MED EvaluacionEmpleado3_MED { get; set; }
    }
}
