namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de PrestacionEconomicaBD.6.
    /// </summary>
    public class TiempoVinculacion
    {
    }
}
