namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// States of a pension claim (CODESTADOPRESTACIONPENSION) that the TO PrestacionPrc names. Codes shown by no file:
    /// Borrador is 1, the state ProcesoPrestacionPensionPrc takes as the first one of step 1; Proyeccion, a claim not yet
    /// reported (the only one PrestacionPrc.Cancelar lets go), is that same draft state.
    /// </summary>
    public enum EnumEstadoPrestacionPensionable_TO
    {
        Borrador = 1,
        Proyeccion = Borrador
    }
}
