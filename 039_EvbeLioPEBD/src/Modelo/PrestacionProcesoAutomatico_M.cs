namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de PrestacionEconomicaBD.11.
    /// </summary>
    public class PrestacionProcesoAutomatico_M
    {
    }
}
