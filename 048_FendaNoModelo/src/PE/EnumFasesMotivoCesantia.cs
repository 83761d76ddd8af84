namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Phases 1 to 3; Galbedex is 3 here, not 0.
    /// </summary>
    public enum EnumFasesMotivoCesantia
    {
        HumanoEL = 1,
        HumanoWeb = 2,
        Galbedex = 3
    }
}
