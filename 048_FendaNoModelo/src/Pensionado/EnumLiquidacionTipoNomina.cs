namespace FendaNo.Modelo.Pensionado
{
    /// <summary>
    /// Payroll type of a settlement, compared by name with LiquidacionBaseProceso_MCL.ESTADO in 030
    /// Pensionado/CronogramaBD. Only the member called; its number is guessed.
    /// </summary>
    public enum EnumLiquidacionTipoNomina
    {
        PENSIONADO = 1
    }
}
