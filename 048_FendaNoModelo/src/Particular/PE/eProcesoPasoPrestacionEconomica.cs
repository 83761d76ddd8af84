namespace FendaNo.Modelo.Particular.PE
{
    /// <summary>
    /// Step of a severance claim that PrestacionEconomicaPPrc writes when an act is approved by hand.
    /// No file gives its code: guessed, the next free number past the claim steps (1 to 10) of EnumProcesoPaso.
    /// </summary>
    public enum eProcesoPasoPrestacionEconomica
    {
        ActoAdministrativoAprobadoManual = 11
    }
}
