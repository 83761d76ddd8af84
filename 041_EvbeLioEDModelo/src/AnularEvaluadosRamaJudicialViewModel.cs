namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Anulacion de un evaluado de la rama judicial (RamaJudicialController.Anular, EvaluacionEmpleado3Prc.AnularEvaluadoRamaJudicial):
    /// los mismos datos que la anulacion de un gerente.
    /// </summary>
    public class AnularEvaluadosRamaJudicialViewModel : AnularGerenteViewModel
    {
    }
}
