namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Formulario del trámite de cambio de beneficiario o actualización del grupo familiar ante un fondo.
    /// </summary>
    public class TramiteCambioFondo : TramiteBase
    {
    }
}
