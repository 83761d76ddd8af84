namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Formulario del trámite de licencia remunerada.
    /// </summary>
    public class TramiteLicenciaRemunerada : TramiteBase
    {
    }
}
