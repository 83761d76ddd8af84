namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Standard retirement cause (CODCAUSARETIROESTANDAR) that the TO ProcesoPrestacionPrc checks: death is 6, as its EvbeLio twin reads it.
    /// </summary>
    public enum ECausaRetiroEstandar
    {
        Defuncion = 6
    }
}
