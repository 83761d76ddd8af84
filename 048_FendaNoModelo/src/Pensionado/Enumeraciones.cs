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
        FICTICIO = 7
    }
}
