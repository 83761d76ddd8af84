namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Estados de la prestación de pensión que leen los procesos automáticos de acto (ValidarPensionActo*Prc) y de cierre. AprobacionDocente es el PreEmail de EnumEstadoPrestacionPension (el estado que PensionActoPrc exige para notificar); SolicitudFinalizada es Finalizada.
    /// </summary>
    public enum EstadoPrestacionPensionEnum
    {
        AprobacionDocente = 43,
        SolicitudFinalizada = 100
    }
}
