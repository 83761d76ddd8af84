namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Formulario del trámite de cesantías parciales o finales.
    /// </summary>
    public class TramiteCesantias : TramiteBase
    {
    }
}
