namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Formulario del trámite de permiso.
    /// </summary>
    public class TramitePermiso : TramiteBase
    {
    }
}
