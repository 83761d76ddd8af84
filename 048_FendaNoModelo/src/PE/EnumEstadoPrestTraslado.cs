namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Estados de la prestación de traslado a los que la mueve TrasladoAportePrc.GestionarSolicitudYLiquidacion
    /// (CODESTADOPRESTACIONTRASLADO). Ningún archivo muestra sus códigos: los siguientes números libres tras los de
    /// EnumEstadoPrestacionTraslado (1-27).
    /// </summary>
    public enum EnumEstadoPrestTraslado
    {
        En_proceso = 28,
        Devuelta = 29,
    }
}
