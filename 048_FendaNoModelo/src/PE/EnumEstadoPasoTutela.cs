namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Matches EnumEstadoPaso_TO, including Revocado = 6.
    /// </summary>
    public enum EnumEstadoPasoTutela
    {
        EnProceso = 1,
        Resuelto = 2,
        Devuelto = 3,
        Rechazado = 4,
        Finalizado = 5,
        Revocado = 6,
        // names 002 PrestacionTutelaPrc gives a step that opens (Radicado) and one that is approved: the same states
        // (as 011's EnumEstadoPasoTutela names them EnValidacionDocs and ValidacionDocs)
        Radicado = EnProceso,
        Aprobado = Resuelto
    }
}
