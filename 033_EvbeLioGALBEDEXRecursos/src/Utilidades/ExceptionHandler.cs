/*
 * Turns an exception into one display string. ApplicationException gets a fixed prefix with its
 * own message. Any other exception has its inner-exception chain joined.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.GALBEDEX.Interfaces;

namespace EvbeLio.GALBEDEX.Recursos.Utilidades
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
            // For ApplicationException only the outer message is used, so its inner exceptions are
            // dropped.
            return ex is ApplicationException
                ? $"Error API controlado: {ex.Message}"
                : ObtenerCadenaMensajeException(ex);
        }

        private static List<string> ObtenerListaMensajeException(Exception exception)
        {
            var lstMessages = new List<string>();

            // Walks from the outer exception to the innermost, so messages come out in that order.
            for (var ex = exception; ex != null; ex = ex.InnerException)
            {
                lstMessages.Add(ex.Message);
            }

            return lstMessages;
        }

        private static string ObtenerCadenaMensajeException(Exception exception)
        {
            var lstMessages = ObtenerListaMensajeException(exception);

            // Trailing periods are trimmed before joining, so "A." and "B." become "A. B" with no
            // doubled dots.
            return string.Join(". ", lstMessages.Select(x => x.TrimEnd('.')));
        }

        
    }
}
