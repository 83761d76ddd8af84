namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Estados del acto administrativo de cesantías (ESTADOACTO_TPE) que usa PrestacionActoPrc. Los códigos son los de
    /// FendaNo.Modelo.PE.TO.EnumPEEstadoActo_TO: la consulta del portal filtra Aprobado, Disponible y Rechazado donde la
    /// de FendaNo filtra 8, 3 y 4; RespuestaPrestacionPrc crea el acto con 5 (inicio de gestión, Pendiente); el acto
    /// cargado a mano nace con 1.
    /// </summary>
    public enum EnumEstadoActo
    {
        EnProceso = 1,
        Disponible = 3,
        Rechazado = 4,
        Pendiente = 5,
        EnRevision = 6,
        PendienteFirma = 7,
        Aprobado = 8,
        Reversado = 9
    }
}
