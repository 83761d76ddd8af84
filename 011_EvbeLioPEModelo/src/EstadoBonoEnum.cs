namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Estado del bono con que los procesos automáticos de acto de bono (ValidarBonoActo*Prc) buscan los actos por notificar: código que ningún archivo muestra (el siguiente libre de EnumEstadoPrestacionBono, como GestionDocumental y NotificacionDocumento de EstadoPrestacionBonoEnum).
    /// </summary>
    public enum EstadoBonoEnum
    {
        AprobacionDocente = 30
    }
}
