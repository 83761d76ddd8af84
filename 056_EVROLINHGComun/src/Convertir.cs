/*
 * Converts dates and decimals between the current culture's text and fixed neutral forms: dates as
 * yyyy/MM/dd and numbers in invariant notation.
 */
using System;
using System.Globalization;

namespace EVROLIN.HG.Comun
{
    public class Convertir
    {
        public Convertir()
        {
        }

        public static string FechaLocalANeutral(string FechaEntrada)
        {
            DateTime FechaSalida = Fecha.ParseFecha(FechaEntrada);
            return FechaSalida.ToString("yyyy/MM/dd");
        }

        public static DateTime FechaNeutralALocal(string Fecha)
        {
            return DateTime.ParseExact(Fecha, "yyyy/MM/dd", null);
        }

        /// <summary>
        /// Parses with the current culture and writes invariant text, so in a comma-decimal culture
        /// "1.234,5" becomes "1234.5".
        /// </summary>
        public static string NumeroLocalANeutral(string Numero)
        {
            return decimal.Parse(Numero).ToString(CultureInfo.InvariantCulture);
        }

        public static decimal NumeroNeutralALocal(string Numero)
        {
            return decimal.Parse(Numero, CultureInfo.InvariantCulture);
        }
    }
}
