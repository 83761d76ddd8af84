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
        Finalizado = 5,
        // read by 002 FalloPrc and ProcesoFalloPrc: Aprobado is the 6 of 011's EnumEstadoPasoFallo (APROBADO);
        // Registrado (a newly created ruling's step) and Abierto (a step that moves the ruling on): in no file, the next
        // free numbers
        Aprobado = 6,
        Registrado = 7,
        Abierto = 8
    }
}
