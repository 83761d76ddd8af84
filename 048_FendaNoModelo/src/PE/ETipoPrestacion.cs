namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Benefit types that the TO ProcesoPrestacionPrc groups for the waiting period between claims. Codes as its EvbeLio twin
    /// (EvbeLio.PE.Proceso.ProcesoPrestacionPrc) reads them in the same checks: 5 is the type checked for a death retirement,
    /// {5, 7}, {30, 31, 33, 32} and {34} are its three groups, in the same order.
    /// </summary>
    public enum ETipoPrestacion
    {
        Retiro_cesantias = 5,
        PensionInvalidez = 7,
        Sustitucion_pensional = 30,
        Sustitucion_gracia = 31,
        Sustitucion_intermedia = 33,
        Auxilio_funerario = 32,
        Conmutacion_2015 = 34
    }
}
