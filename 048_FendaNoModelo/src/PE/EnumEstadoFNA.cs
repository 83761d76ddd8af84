namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Same values as EnumEstadoFNA_TO; change both together.
    /// </summary>
    public enum EnumEstadoFNA
    {
        Liquidado = 1,
        Confirmado = 2,
        // TO PrestacionEconomicaPrc.SaldoFNA: code shown by no file, next free number
        Anulado = 3,
    }
}
