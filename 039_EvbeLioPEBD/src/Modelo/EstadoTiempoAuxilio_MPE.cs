namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de PEPrestacionContexto.
    /// </summary>
    public class EstadoTiempoAuxilio_MPE
    {
    }
}
