namespace EvbeLio.PP.Proceso
{
    /// <summary>Origen de una notificación (Humano = 1, el origen que pasan los demás llamados a NotificacionInsertar)</summary>
    public enum Entidades
    {
        Humano = 1
    }
}
