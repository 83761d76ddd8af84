namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Formulario del trámite de licencia de maternidad o de paternidad.
    /// </summary>
    public class TramiteLicenciaMaternidadPaternidad : TramiteBase
    {
    }
}
