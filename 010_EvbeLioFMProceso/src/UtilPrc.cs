/*
 * Turns an exception and its InnerException chain into messages, outermost first, for the texts
 * shown for records and requests.
 */
using EvbeLio.FM.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvbeLio.FM.Proceso
{
    public static class UtilPrc
    {
        public static List<string> ObtenerListaMensajeException(Exception exception)
        {
            List<String> lista = new List<string>();

            while (exception != null)
            {
                lista.Add(exception.Message);

                exception = exception.InnerException;
            }

            return lista;
        }

        /// <summary>
        /// Trailing periods are removed before joining with ". ", so "A." wrapping "B." gives "A.
        /// B".
        /// </summary>
        public static string ObtenerCadenaMensajeException(Exception exception)
        {
            List<string> lista = ObtenerListaMensajeException(exception);

            // --> Eliminar punto (.) de final de textos
            var listaSinPuntos = lista.Select(x => x.TrimEnd('.'));

            // --> Unificar mensajes en una sola cadena
            string cadena = String.Join(". ", listaSinPuntos);

            return cadena;
        }
    }
}
