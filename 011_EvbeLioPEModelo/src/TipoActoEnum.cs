namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Tipo de acto con que los procesos automáticos buscan los actos por notificar. Aviso toma el código de EnumTipoNotificacion.PorAviso; Aprobacion y Presentacion, códigos que ningún archivo muestra.
    /// </summary>
    public enum TipoActoEnum
    {
        Aprobacion = 1,
        Aviso = 2,
        Presentacion = 3
    }
}
