/*
 * Date arithmetic on 30-day months. DiferenciaDias counts the days between two dates inclusively,
 * and SumaDias30 finds the inclusive end date of a span of days, both treating day 31 and a
 * month's last day as day 30. ParseFecha reads text in the current culture's short date pattern,
 * which Validar_TO.EsFecha relies on.
 */
using System;

namespace FendaNo.Comun.HG.TO
{
    /// <summary>
    /// Manejo de fechas del lado FendaNo (Sql y los procesos TO), con la misma logica que EVROLIN.HG.Comun.Fecha:
    /// los meses cuentan 30 dias.
    /// </summary>
    public class Fecha_TO
    {
        /// <summary>
        /// ParseExact needs the text to match the short date pattern exactly; any other layout
        /// throws FormatException.
        /// </summary>
        public static DateTime ParseFecha(string Fecha)
        {
            string format = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            return DateTime.ParseExact(Fecha, format, null);
        }

        /// <summary>
        /// Example: 1 Jan to 28 Feb 2023 gives a month gap of 1 and Fin 28 raised to 30, so 30 + 30
        /// - 1 + 1 = 60; swapped arguments give -60.
        /// </summary>
        public static int DiferenciaDias(DateTime FechaIni, DateTime FechaFin)
        {
            int Inicio;
            int Fin;
            DateTime Temp;
            int sw = 1;
            if (FechaIni > FechaFin)
            {
                Temp = FechaIni;
                FechaIni = FechaFin;
                FechaFin = Temp;
                sw = -1;
            }
            if (FechaIni == FechaFin && FechaIni.Day == 31)
                return 0;
            if (FechaIni.Day == 31)
                FechaIni = FechaIni.AddDays(1);
            Inicio = FechaIni.Day;
            Fin = FechaFin.Day;
            if (Fin == UltimoDia(FechaFin))
                Fin = 30;
            int meses = (FechaIni.Year - FechaFin.Year) * 12 + FechaIni.Month - FechaFin.Month;
            return sw * (Math.Abs(meses) * 30 + Fin - Inicio + 1);
        }

        /// <summary>
        /// Example: 15 Jan + 20 becomes 34 days counted from 1 Jan, so 1 month and 4 days, ending 4
        /// Feb. For 1 Jan + 30 the remainder is 0, and AddDays(-1) lands on 31 Jan.
        /// </summary>
        public static DateTime SumaDias30(DateTime Fecha, int Dias)
        {
            int Meses = 0;
            if (Dias < 1)
                throw new ApplicationException("Funcion SumaDias30. Dias debe ser >0");
            if (Fecha.Day == 31)
            {
                Fecha = Fecha.AddDays(1);
                Dias--;
            }

            if (Fecha.Day >= 30 || Fecha.Day == UltimoDia(Fecha))
                Dias += ((UltimoDia(Fecha) < 30) ? UltimoDia(Fecha) : 30) - 1;
            else
                Dias += Fecha.Day - 1;

            Meses = Math.DivRem(Dias, 30, out int r);

            Dias -= Meses * 30;
            Fecha = Fecha.AddMonths(Meses);
            Fecha = new DateTime(Fecha.Year, Fecha.Month, 1);
            if (Dias == 30 || Dias > UltimoDia(Fecha))
                Dias = UltimoDia(Fecha);
            Fecha = Fecha.AddDays(Dias - 1);
            return Fecha;
        }

        private static int UltimoDia(DateTime Fecha)
        {
            return DateTime.DaysInMonth(Fecha.Year, Fecha.Month);
        }
    }
}
