namespace FendaNo.Web
{
    /// <summary>
    /// Nombres de las políticas de autorización registradas en Startup (AddPolicy), para usarlas con nameof.
    /// </summary>
    public enum EnumAccionCssPolicy
    {
        GalbedexAuthorization
    }
}
