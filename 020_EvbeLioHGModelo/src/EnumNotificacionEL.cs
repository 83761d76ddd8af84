namespace EvbeLio.HG.Modelo
{
    /// <summary>
    /// EL notice types (CODNOTIFICACIONEL of NotificacionEL_MH).
    /// </summary>
    public enum EnumNotificacionEL
    {
        NovedadBeneficiarioCertificadoDiscapacidad = 1
    }
}
