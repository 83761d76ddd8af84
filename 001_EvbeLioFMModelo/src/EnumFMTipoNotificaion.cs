namespace EvbeLio.FM.Modelo
{
    /// <summary>Tipo de notificación del fondo (código supuesto)</summary>
    public enum EnumFMTipoNotificaion
    {
        NotificacionNovedad = 1
    }
}
