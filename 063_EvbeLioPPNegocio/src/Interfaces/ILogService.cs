using System;

namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Registro de errores del API (log4net).
    /// </summary>
    public interface ILogService
    {
        void Error(Exception ex);
    }
}
