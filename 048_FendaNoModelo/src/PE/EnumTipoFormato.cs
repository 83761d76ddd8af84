namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Formato cuyos documentos carga la solicitud de traslado (TrasladoAportePrc.CargarSolicitudTrasladoAsync).
    /// Ningún archivo muestra su código: el primer número libre.
    /// </summary>
    public enum EnumTipoFormato
    {
        Solicitud_traslado_regimen = 1,
    }
}
