namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Claim states that the TO ProcesoPrestacionPrc reads. Codes as its EvbeLio twin reads them in the same checks
    /// (EnumEstadoPrestacion: 34 ActoAdministrativoDisponible, 29 SolicitudRechazada, 99 SolicitudDesistida; the twin also
    /// skips state 99 where this version skips the claims cancelled by the system).
    /// </summary>
    public enum EEstadoPrestacion
    {
        Respuesta_de_prestación = 34,
        Rechazada_Por_Usuario = 29,
        Desistido = 99,
        Cancelado_Por_Sistema = 99
    }
}
