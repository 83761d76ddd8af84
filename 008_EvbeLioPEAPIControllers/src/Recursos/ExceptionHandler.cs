using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PE.Interfaces;

namespace EvbeLio.PE.Recursos
{
    public class ExceptionHandler : IExceptionHandler
    {
        /// <summary>
        /// Una ApplicationException es un error controlado; cualquier otra da los mensajes de toda la
        /// cadena de excepciones internas, unidos por punto.
        /// </summary>
        public string GetMessage(Exception ex)
        {
            return ex is ApplicationException
                ? $"Error API controlado: {ex.Message}"
                : ObtenerCadenaMensajeException(ex);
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
            return string.Join(". ", ObtenerListaMensajeException(exception).Select(x => x.TrimEnd('.')));
        }
    }
}
