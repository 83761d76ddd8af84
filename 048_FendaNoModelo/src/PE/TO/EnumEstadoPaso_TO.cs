namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// Same as EnumEstadoPasoTutela, 1 to 6 including Revocado.
    /// </summary>
    public enum EnumEstadoPaso_TO
    {
        EnProceso = 1,
        Resuelto = 2,
        Devuelto = 3,
        Rechazado = 4,
        Finalizado = 5,
        Revocado = 6
    }
}
