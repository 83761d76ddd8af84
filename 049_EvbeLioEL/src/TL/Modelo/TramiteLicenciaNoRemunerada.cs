namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Formulario del trámite de licencia no remunerada.
    /// </summary>
    public class TramiteLicenciaNoRemunerada : TramiteBase
    {
    }
}
