namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Filtro de solicitudes de sanción por mora (un trámite de otros trámites).
    /// </summary>
    public class PrestacionSXMFiltroViewModel : PrestacionOTFiltroViewModel
    {
    }
}
