namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Same values as EnumEstadoPasoFallo; the tutela version adds Revocado = 6.
    /// </summary>
    public enum EnumEstadoPasoConciliacion
    {
        EnProceso = 1,
        Resuelto = 2,
        Devuelto = 3,
        Rechazado = 4,
        Finalizado = 5
    }
}
