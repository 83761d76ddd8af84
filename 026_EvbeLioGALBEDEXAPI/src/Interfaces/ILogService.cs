namespace EvbeLio.GALBEDEX.Interfaces
{
    /// <summary>
    /// Log of the API (LogService); Startup registers it and ExceptionHandler receives it.
    /// </summary>
    public interface ILogService
    {
    }
}
