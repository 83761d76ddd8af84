namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Vinculacion que EvaluacionEmpleado3BD.ObtenerRegistroUnicoEvaluado lee con SqlQuery
    /// (columnas numvinculacion y vinculaciondet).
    /// </summary>
    public class VinculacionEvaluado
    {
        public decimal NumVinculacion { get; set; }
        public decimal Vinculaciondet { get; set; }
    }
}
