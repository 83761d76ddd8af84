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
        Finalizado = 5,
        // read by 002 ConciliacionPrc and ProcesoConciliacionPrc as by FalloPrc for rulings: Aprobado as
        // EnumEstadoPasoFallo.Aprobado; Abierto and DevueltoCorreccion: in no file, the next free numbers
        Aprobado = 6,
        Abierto = 7,
        DevueltoCorreccion = 8
    }
}
