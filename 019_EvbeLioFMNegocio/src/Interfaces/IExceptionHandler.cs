using System;

namespace EvbeLio.FM.Interfaces
{
    /// <summary>
    /// Convierte una excepción en el mensaje que el servicio agrega a Errores.
    /// </summary>
    public interface IExceptionHandler
    {
        string GetMessage(Exception ex);
    }
}
