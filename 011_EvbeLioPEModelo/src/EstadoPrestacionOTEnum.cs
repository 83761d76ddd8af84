namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Estados de la prestación OT que leen los procesos automáticos de notificación, cierre y desistimiento tácito (Validar*OT*Prc). DesistimientoTacito es el SolicitudDesistida de EnumEstadoPrestacionOT; los demás, códigos que ningún archivo muestra (siguientes libres tras 139).
    /// </summary>
    public enum EstadoPrestacionOTEnum
    {
        AprobacionDocente = 140,
        Activa = 141,
        DesistimientoTacito = 99,
        NotificacionDocumento = 142
    }
}
