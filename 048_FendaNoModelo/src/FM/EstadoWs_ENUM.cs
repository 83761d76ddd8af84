namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// State of the web-service confirmation of a change request (Novedad_MFM.WSCONFIRMACION, stored as a number).
    /// No file gives the numbers: guessed codes, to check.
    /// </summary>
    public enum EstadoWs_ENUM
    {
        Pendiente = 1,
        Exitoso = 2
    }
}
