namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Formulario del trámite de vacaciones proyectadas (anticipadas).
    /// </summary>
    public class TramiteVacacionesProyectadas : TramiteBase
    {
    }
}
