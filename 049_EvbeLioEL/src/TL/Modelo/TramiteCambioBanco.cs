namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Formulario del trámite de cambio de cuenta bancaria.
    /// </summary>
    public class TramiteCambioBanco : TramiteBase
    {
    }
}
