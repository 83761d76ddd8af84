namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Estados de la prestación de traslado que leen los procesos automáticos de cierre y desistimiento (Validar*TrasladoPrc). SolicitudFinalizada es el Finalizada de EnumEstadoPrestacionTraslado; los demás, códigos que ningún archivo muestra (siguientes libres tras 42, el último de EnumEstadoPrestacionTraslado).
    /// </summary>
    public enum EstadoPrestacionTrasladoEnum
    {
        GestionDocumental = 43,
        NotificacionDocumento = 44,
        SolicitudFinalizada = 21
    }
}
