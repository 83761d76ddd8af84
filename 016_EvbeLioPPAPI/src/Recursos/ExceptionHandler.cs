/*
 * Turns an exception into the message an API response shows and sends the exception to the
 * injected log service. An ApplicationException gives a single prefixed message, and any other
 * exception gives the messages of its whole inner chain joined into one string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PP.Interfaces;

namespace EvbeLio.PP.Recursos
{
    public class ExceptionHandler : IExceptionHandler
    {
        private readonly ILogService _logService;

        public ExceptionHandler(ILogService logService)
        {
            _logService = logService;
        }

        public string GetMessage(Exception ex)
        {
            // For an ApplicationException only the outer message is used, and its inner exceptions
            // are left out.
            return ex is ApplicationException
                ? $"Error API controlado: {ex.Message}"
                : ObtenerCadenaMensajeException(ex);
        }

        public void HandleException(Exception ex)
        {
            _logService.Error(ex);
        }

        private static List<string> ObtenerListaMensajeException(Exception exception)
        {
            var lstMessages = new List<string>();
            for (var ex = exception; ex != null; ex = ex.InnerException)
            {
                lstMessages.Add(ex.Message);
            }
            return lstMessages;
        }

        private static string ObtenerCadenaMensajeException(Exception exception)
        {
            // Trailing dots are trimmed before joining so they do not double; for example,
            // "Fallo." wrapping "Sin conexión." gives "Fallo. Sin conexión".
            return string.Join(". ", ObtenerListaMensajeException(exception).Select(x => x.TrimEnd('.')));
        }
    }
}
