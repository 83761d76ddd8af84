namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Formulario del trámite de incapacidad, accidente o prórroga.
    /// </summary>
    public class TramiteIncapacidad : TramiteBase
    {
    }
}
