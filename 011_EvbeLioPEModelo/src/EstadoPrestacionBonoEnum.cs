namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Estados de la prestación de bono que leen los procesos automáticos de cierre y desistimiento (Validar*BonoPrc). SolicitudFinalizada es el Finalizada de EnumEstadoPrestacionBono; los demás, códigos que ningún archivo muestra (siguientes libres).
    /// </summary>
    public enum EstadoPrestacionBonoEnum
    {
        GestionDocumental = 28,
        NotificacionDocumento = 29,
        SolicitudFinalizada = 21
    }
}
