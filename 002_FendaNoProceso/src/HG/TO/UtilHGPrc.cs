/*
 * Turns exceptions into text for display. EventoCatch filters by exception type and message, and
 * the other two methods flatten an exception's InnerException chain into its messages.
 */
using FendaNo.BD;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace FendaNo.Proceso.HG.TO
{
    public class UtilHGPrc : BasePrc
    {
        public UtilHGPrc(Motor motor) : base(motor)
        {

        }

        /// <summary>
        /// Returns "" for a ThreadAbortException. Returns the message for an ApplicationException,
        /// or for either of the two fixed messages compared case-insensitively. Anything else, null
        /// included, gives "", because sSql is set to "S" on both paths.
        /// </summary>
        public string EventoCatch(Motor Motor, Exception Ex, string CodModulo, string Formulario)
        {
            if (Ex is ThreadAbortException) return string.Empty;
            try
            {
                if (Ex is ApplicationException) { return Ex.Message; }      // Excepcion de aplicacion (no lo registra en la bitacora)
                if (Ex != null && !String.IsNullOrWhiteSpace(Ex.Message) && (string.Compare(Ex.Message, "Registro ya existe en la base de datos", true) == 0 || String.Compare(Ex.Message, ("No se puede borrar, existen registros relacionados"), true) == 0)) { return Ex.Message; }

                string sSql;
                try
                {
                    sSql = "S";
                }
                catch (Exception)
                {
                    sSql = "S";
                }
                if (sSql == "S")
                {
                    return "";
                }
                else
                {
                    return Ex.ToString();
                }
            }
            catch (Exception)
            {
                return "Ha ocurrido un error no controlado en registro de MensajeError_TH. Revisar Log de aplicacion";
            }
        }

        public static List<string> ObtenerListaMensajeException(Exception exception)
        {
            List<string> lista = new List<string>();

            // Walks outermost first; a null exception gives an empty list.
            for (Exception exc = exception; exc != null; exc = exc.InnerException)
            {
                lista.Add(exc.Message);
            }

            return lista;
        }
        public string ObtenerCadenaMensajeException(Exception exception)
        {
            List<string> lista = ObtenerListaMensajeException(exception);
            // Trailing dots are trimmed before joining, so "Load failed." with inner "Timeout."
            // becomes "Load failed. Timeout".
            return string.Join(". ", lista.Select(x => x.TrimEnd('.')));
        }
    }
}
