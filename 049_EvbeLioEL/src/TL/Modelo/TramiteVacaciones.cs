namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Formulario del trámite de vacaciones.
    /// </summary>
    public class TramiteVacaciones : TramiteBase
    {
    }
}
