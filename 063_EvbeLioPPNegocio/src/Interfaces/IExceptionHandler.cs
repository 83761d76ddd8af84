using System;

namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Convierte una excepción en el mensaje que el servicio agrega a Errores.
    /// </summary>
    public interface IExceptionHandler
    {
        string GetMessage(Exception ex);
        void HandleException(Exception ex);
    }
}
