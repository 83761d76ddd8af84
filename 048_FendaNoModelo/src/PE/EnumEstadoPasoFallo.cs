namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Matches EnumEstadoPasoConciliacion, with no Revocado value here.
    /// </summary>
    public enum EnumEstadoPasoFallo
    {
        EnProceso = 1,
        Resuelto = 2,
        Devuelto = 3,
        Rechazado = 4,
        Finalizado = 5
    }
}
