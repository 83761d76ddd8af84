namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Una acción del plan de mejora de un provisional con el nombre de la acción, que la pantalla del plan
    /// de mejora del EL pide en JSON (ProvisionalPlanMejoraController.ObtenerPlanMejoraAccionInfo).
    /// </summary>
    public class EvaluacionPlanMejoraInfo
    {
        public EvaluacionPlanMejoraInfo(EvaluacionPlanMejora_MED planMejora)
        {
            PlanMejora = planMejora;
        }

        public EvaluacionPlanMejora_MED PlanMejora { get; set; }
        public string AccionMejora { get; set; }
    }
}
