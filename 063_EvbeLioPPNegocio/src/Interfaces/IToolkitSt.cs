namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Utilidades de cifrado (ToolkitSt); Startup lo registra.
    /// </summary>
    public interface IToolkitSt
    {
    }
}
