namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Kind of permission an assignment asks of the role (002 FalloPrc passes U, "update", as its name); the number is a
    /// guess: no file gives it.
    /// </summary>
    public enum EnumTipoAsignacion
    {
        U = 1
    }
}
