namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Fila del filtro de seguimientos de un atributo evaluado (EvaluacionSeguimientoPrc.CargarFiltroSeguimiento).
    /// </summary>
    public class FiltroSeguimiento
    {
    }
}
