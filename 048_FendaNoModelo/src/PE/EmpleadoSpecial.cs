namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Special user codes. CertificacionBD.FiltroAsync limits the list to the user's own requests
    /// when the user's code is above Administrador. The code is a guess (no file gives it).
    /// </summary>
    public enum EmpleadoSpecial
    {
        Administrador = 0
    }
}
