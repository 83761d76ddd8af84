namespace FendaNo.Modelo.Pensionado
{
    public enum EnumEstadoCuentaBancaria
    {
        ACTIVA = 1,
        INACTIVA = 2,
        NOCONFIRMADA = 3
    }
    public enum EnumEstadoEnCronograma
    {
        /// <summary>
        /// Zero is the default of an unassigned field, so a fresh value reads as SinAsignar.
        /// </summary>
        SinAsignar = 0,
        Asignado = 1,
        Reportado = 2,
        Pagado = 3,
        Rechazado = 4,
        // the filter states of Pensionado CronogramaController, read by name; numbers the next free ones
        CONCILIADOSP = 5,
        PLANIFICADO = 6,
        FICTICIO = 7,
        // states of the payment reprocess (002 ReprocesoPrc), read by name; numbers the next free ones (guessed)
        EnReporceso = 8,
        PendienteRevision = 9,
        // states read by name in 002 Pensionado/CronogramaPrc and 030 Pensionado/CronogramaBD; numbers the next free ones (guessed)
        CON_DICTAMEN = 10,
        EN_CRONOGRAMA = 11,
        CRONOGRAMAASIGNADO = 12
    }
}
