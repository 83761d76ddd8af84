namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Estados de la prestación OT que leen los procesos automáticos de notificación, cierre y desistimiento tácito (Validar*OT*Prc). DesistimientoTacito es el SolicitudDesistida de EnumEstadoPrestacionOT; los demás, códigos que ningún archivo muestra (siguientes libres tras 143: 140-143 son los de EstadoPrestacion).
    /// </summary>
    public enum EstadoPrestacionOTEnum
    {
        AprobacionDocente = 144,
        Activa = 145,
        DesistimientoTacito = 99,
        NotificacionDocumento = 146
    }
}
