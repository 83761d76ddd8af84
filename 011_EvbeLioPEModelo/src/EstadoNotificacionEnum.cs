namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Estados de la notificación del acto que leen los procesos automáticos de edicto y aviso: códigos que ningún archivo muestra.
    /// </summary>
    public enum EstadoNotificacionEnum
    {
        NotificacionPendiente = 1,
        NotificacionEfectiva = 2,
        DesfijadoAprobadoPorAviso = 3
    }
}
