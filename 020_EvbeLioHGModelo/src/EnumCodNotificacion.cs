namespace EvbeLio.HG.Modelo
{
    /// <summary>
    /// Notice codes passed to NotificacionPrc.NotificacionInsertar (the other callers pass 9, 10, 13, 15, 18 and 23 as numbers).
    /// </summary>
    public enum EnumCodNotificacion
    {
        NotificacionEL = 24
    }
}
