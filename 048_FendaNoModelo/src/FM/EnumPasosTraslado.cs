namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Pasos del proceso de traslado (CODPROCESOPASOTRASLADO) que usa CronogramaTrasladoBD.
    /// CronogramaPago gets the next free step after those of EnumProcesoPasoTraslado (a guess).
    /// </summary>
    public enum EnumPasosTraslado
    {
        CronogramaPago = 11
    }
}
