/*
 * Date helpers for parsing in the current culture and for day counts, either on a commercial
 * 30-day-month basis or in real calendar days. The 30-day counts include both ends, treat a start
 * on the 31st as the next day, and take whole months from DateDiff("M"). SumaDias30 works the
 * other way, adding a 30-day-basis count to a date, and the SiguienteDia methods build on it.
 */
using System;
using System.Globalization;

namespace EVROLIN.HG.Comun
{
    public class Fecha
    {
        public Fecha()
        {
        }

        /// <summary>
        /// Accepts only the current culture's short date pattern; any other text throws
        /// FormatException.
        /// </summary>
        public static DateTime ParseFecha(string Fecha)
        {
            string format = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            return DateTime.ParseExact(Fecha, format, null);
        }

        public static DateTime ParseFechaHora(string Fecha)
        {
            string format = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            return DateTime.ParseExact(Fecha, format, null);
        }

        public static string ParseFechaHoraToUI(DateTime Fecha)
        {
            return Fecha.ToShortDateString() + " " + Fecha.ToShortTimeString();
        }

        public static int UltimoDia(DateTime Fecha)
        {
            return DateTime.DaysInMonth(Fecha.Year, Fecha.Month);
        }

        /// <summary>
        /// Inclusive 30/360 count where an end on its month's last day counts as day 30. 15 Jan to
        /// 10 Mar: 2 months give 60 + 10 - 15 + 1 = 56. 1 Jan to 28 Feb in a common year: 30 + 30 -
        /// 1 + 1 = 60. Reversed dates give the negative count; equal dates give 1, except both on a
        /// 31st, which gives 0.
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
            // DateDiff gets the later date first, so its month count is negative and Math.Abs
            // restores it.
            return sw * (Math.Abs(DateDiff("M", FechaFin, FechaIni)) * 30 + Fin - Inicio + 1);
        }

        /// <summary>
        /// Like DiferenciaDias, but the end day is never capped to 30: 1 Jan to 31 Jan gives 31 - 1
        /// + 1 = 31.
        /// </summary>
        public static int DiferenciaDias31(DateTime FechaIni, DateTime FechaFin)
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
            return sw * (Math.Abs(DateDiff("M", FechaFin, FechaIni)) * 30 + Fin - Inicio + 1);
        }

        /// <summary>
        /// Like DiferenciaDias except that a February end keeps its real day: 1 Jan to 28 Feb in a
        /// common year gives 30 + 28 - 1 + 1 = 58.
        /// </summary>
        public static int DiferenciaDias2(DateTime FechaIni, DateTime FechaFin)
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
            if (Fin == UltimoDia(FechaFin) && FechaFin.Month != 2)
                Fin = 30;
            return sw * (Math.Abs(DateDiff("M", FechaFin, FechaIni)) * 30 + Fin - Inicio + 1);
        }

        /// <summary>
        /// Real calendar days with both ends included, positive whichever date comes first.
        /// </summary>
        public static int DiferenciaDiasCorrientes(DateTime FechaIni, DateTime FechaFin)
        {
            DateTime Temp;
            if (FechaIni > FechaFin)
            {
                Temp = FechaIni;
                FechaIni = FechaFin;
                FechaFin = Temp;
            }
            return (FechaFin - FechaIni).Days + 1;
        }

        /// <summary>
        /// Calendar days inclusive, minus one for each 31st that closes a month from the start's
        /// month up to FechaFin. 15 Jan to 10 Mar in a common year: 54 + 1 = 55, minus the 31 Jan
        /// (31 Mar lies past the end) gives 54.
        /// </summary>
        public static int DiferenciaDiasCorrientes2(DateTime FechaIni, DateTime FechaFin)
        {
            int Resta = 0;
            DateTime Temp;
            if (FechaIni > FechaFin)
            {
                Temp = FechaIni;
                FechaIni = FechaFin;
                FechaFin = Temp;
            }
            TimeSpan duracion = FechaFin - FechaIni;
            DateTime date = new DateTime(FechaIni.Year, FechaIni.Month, 1); ;
            date = date.AddMonths(1);
            FechaIni = date.AddDays(-1);

            while (FechaIni <= FechaFin)
            {
                if (FechaIni.Day == 31)
                    Resta++;
                FechaIni = FechaIni.AddDays(1);
                date = new DateTime(FechaIni.Year, FechaIni.Month, 1); ;
                date = date.AddMonths(1);
                FechaIni = date.AddDays(-1);
            }
            return duracion.Days + 1 - Resta;
        }

        /// <summary>
        /// First day of the month Meses - 1 months before FechaCorte, never earlier than
        /// FechaIngreso. Meses 3 with a cut of 20 Jun gives 1 Apr, or 15 Apr if FechaIngreso is 15
        /// Apr.
        /// </summary>
        public static DateTime MesesAtras(DateTime FechaCorte, int Meses, DateTime FechaIngreso)
        {
            DateTime Fecha = FechaCorte.AddMonths(-Meses + 1);
            Fecha = new DateTime(Fecha.Year, Fecha.Month, 1);
            if (Fecha < FechaIngreso)
                Fecha = FechaIngreso;
            return Fecha;
        }

        public static DateTime UltimoDiaMes(DateTime Fecha)
        {
            return new DateTime(Fecha.Year, Fecha.Month, DateTime.DaysInMonth(Fecha.Year, Fecha.Month));
        }

        public static DateTime UltimoDiaMes(int Year, int Mes)
        {
            return new DateTime(Year, Mes, DateTime.DaysInMonth(Year, Mes));

        }

        public static DateTime UltimoDiaMesAnt(DateTime Fecha)
        {
            return new DateTime(Fecha.Year, Fecha.Month, 1).AddDays(-1);
        }

        /// <summary>
        /// Date that ends a span of Dias days on the 30-day basis, counting Fecha as day 1. Fecha's
        /// day becomes an offset capped at 29 or the month's last day minus one; it is added to
        /// Dias and split into months and a remainder. 15 Jan + 30: 14 + 30 = 44, one month and 14,
        /// giving 14 Feb. 1 Jan + 30: one month and 0, and a zero remainder lands on the previous
        /// month's last day, 31 Jan.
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

        /// <summary>
        /// Years, months and days from FechaIni to FechaFin with both days included, done by moving
        /// FechaFin one day on. 20 Jan to 10 Mar: the end becomes 11 Mar, giving A 0 and M 2; M
        /// drops to 1 because 11 &lt; 20; and 20 Feb to 11 Mar is 19 days in a common year.
        /// </summary>
        public static void DiferenciaAMD(DateTime FechaIni, DateTime FechaFin, ref int A, ref int M, ref int D)
        {
            if (FechaIni > FechaFin)
                throw new ApplicationException("Error en DiferenciaAMD. FechaFin debe ser mayor a FechaIni");
            FechaFin = FechaFin.AddDays(1);
            int iMesI, iMesF;
            int iAñoI, iAñoF;
            iMesI = FechaIni.Month;
            iMesF = FechaFin.Month;
            iAñoI = FechaIni.Year;
            iAñoF = FechaFin.Year;
            if (iMesF >= iMesI)
                A = iAñoF - iAñoI;
            else
                A = iAñoF - iAñoI - 1;
            if (iMesF >= iMesI)
                M = iMesF - iMesI;
            else
                M = 12 - iMesI + iMesF;
            if (FechaFin.Day < FechaIni.Day && M > 0)
                M -= 1;
            TimeSpan ts = FechaFin - FechaIni.AddYears(A).AddMonths(M);
            D = ts.Days;
            // Happens when the months are equal but the end day is earlier. 20 Jan to 9 Jan a year
            // later gives A 1, M 0 and D -10, which is corrected to A 0, M 11 and the 21 days from
            // 20 Dec.
            if (D < 0)
            {
                A--;
                M += 11;
                ts = FechaFin - FechaIni.AddYears(A).AddMonths(M);
                D = ts.Days;
            }
        }

        /// <summary>
        /// Week count with Sunday as the first weekday. A span under 7 days gives 1 only when the
        /// end's weekday comes before the start's. Monday to the Monday 14 days later: diferencia
        /// is 7 + 1 = 8, the loop raises weeks to 3, and a non-Sunday end takes one off, giving 2.
        /// </summary>
        public static int GetWeeks(DateTime stdate, DateTime eddate)
        {
            TimeSpan difference = eddate - stdate;

            if (difference.Days < 7)
            {
                if (stdate.DayOfWeek > eddate.DayOfWeek)
                    return 1;
                else
                    return 0;
            }
            else
            {
                int diferencia = (difference.Days - 7) + (int)stdate.DayOfWeek;
                int weeks = 0;
                int day_num = 0;
                weeks = 1;
                while (day_num < diferencia)
                {
                    day_num = day_num + 7;
                    weeks++;
                }

                if (weeks > 1 && eddate.DayOfWeek != DayOfWeek.Sunday)
                {
                    weeks--;
                }
                return weeks;
            }
        }

        /// <summary>
        /// Difference in the unit named by datePart, case-insensitive. "M" and "YY" count calendar
        /// boundaries only, so 31 Jan to 1 Feb is 1 month. "QQ" divides the days by 90 and rounds
        /// up, so 91 days give 2. Days and time units truncate the elapsed span. Any other part
        /// throws ApplicationException.
        /// </summary>
        public static int DateDiff(string datePart, DateTime startDate, DateTime endDate)
        {
            TimeSpan duracion = endDate - startDate;
            int result;

            int StartMonth = startDate.Month;
            int EndMonth = endDate.Month;
            int StartYear = startDate.Year;
            int EndYear = endDate.Year;

            int meses = 0;
            int year = 0;

            meses = EndMonth - StartMonth;
            year = EndYear - StartYear;
            meses += year * 12;

            switch (datePart.ToUpper())
            {
                case "WW":
                case "DW":
                    result = GetWeeks(startDate, endDate);
                    break;
                case "M":
                    result = meses;
                    break;
                case "YY":
                case "YYYY":
                    result = year;
                    break;
                case "QQ":
                case "QQQQ":
                    result = (int)Math.Ceiling((decimal)duracion.Days / 90);
                    break;
                case "MI":
                case "N":
                    result = (int)duracion.TotalMinutes;
                    break;
                case "HH":
                    result = (int)duracion.TotalHours;
                    break;
                case "SS":
                    result = (int)duracion.TotalSeconds;
                    break;
                case "MS":
                    result = (int)duracion.TotalMilliseconds;
                    break;
                case "D":
                    result = duracion.Days;
                    break;
                default:
                    throw new ApplicationException("DatePart invalida en funcion DateDiff");
            }
            return result;
        }

        /// <summary>
        /// Age as "years/months/days". DOB 20 Mar, OnDate 10 Jan ten calendar years later: the
        /// month is not reached, so 9 years. Since 10 &lt; 20, months are 12 - 3 + 1 - 1 = 9. Days
        /// are December's 31 - 20 + 10 = 21, giving "9/9/21".
        /// </summary>
        public static string Age(DateTime DOB, DateTime OnDate)
        {
            int StartMonth = DOB.Month;
            int EndMonth = OnDate.Month;
            int StartYear = DOB.Year;
            int EndYear = OnDate.Year;
            double Year, Month, Day;

            bool CumplioMes = EndMonth > StartMonth || (EndMonth == StartMonth && OnDate.Day >= DOB.Day);
            if (CumplioMes)
                Year = (double)(EndYear - StartYear);
            else
                Year = (double)(EndYear - StartYear - 1);

            if (CumplioMes)
                Month = (double)(EndMonth - StartMonth - ((OnDate.Day < DOB.Day) ? 1 : 0));
            else if (OnDate.Day >= DOB.Day)
                Month = (double)(12 - StartMonth + EndMonth);
            else
                Month = (double)(12 - StartMonth + EndMonth - 1);

            if (OnDate.Day == DOB.Day)
                Day = 0.0;
            else if (OnDate.Day > DOB.Day)
                Day = (double)(OnDate.Day - DOB.Day);
            else
                Day = (double)(DateTime.DaysInMonth(OnDate.AddMonths(-1).Year, OnDate.AddMonths(-1).Month) - DOB.Day + OnDate.Day);

            string result = Year.ToString() + "/" + Month.ToString() + "/" + Day.ToString();

            return result;
        }

        /// <summary>
        /// Next day on the 30-day basis: Dias 2 means Fecha and one more day, so 15 Jan gives 16
        /// Jan, and both 30 Jan and 31 Jan give 1 Feb. On February's last day, Dias 2 would return
        /// that same date, so 4 (28th) or 3 (29th) is used and the result is 1 Mar.
        /// </summary>
        public static DateTime SiguienteDiaMeses30(DateTime Fecha)
        {
            int Dias;
            if (Fecha.Month == 2 && Fecha.Day == UltimoDia(Fecha))
            {
                if (Fecha.Day == 28)
                    Dias = 4;
                else
                    Dias = 3;
            }
            else
                Dias = 2;
            return SumaDias30(Fecha, Dias);
        }

        /// <summary>
        /// On February's last day, in either kind of year, the result is that same date. Other days
        /// move to the next 30-day-basis day, e.g. 30 Mar gives 1 Apr.
        /// </summary>
        public static DateTime SiguienteDiaPeriodoCumplido(DateTime Fecha)
        {
            int Dias;

            if (Fecha.Month == 2 && Fecha.Day == UltimoDia(Fecha) && Fecha.Day == 29)
            {
                Dias = 1;
            }
            else
                Dias = 2;
            return SumaDias30(Fecha, Dias);
        }

        /// <summary>
        /// Transforma la fecha a formato HG
        /// Si fecha es vacía o null, retorna fecha.
        /// Si el parámetro fecha no está en formatos posibles para transformar, lanza excepción
        /// </summary>
        /// <param name="fecha"></param>
        /// <returns></returns>
        public static string TransformarFormatoFecha(string fecha)
        {
            if (string.IsNullOrEmpty(fecha) || fecha == "null")
            {
                return fecha;
            }
            else
            {
                string[] formatos = { "dd/MM/yyyy", "MM/dd/yyyy", "yyyy-MM-dd", "dd-MM-yyyy", "yyyy/MM/dd" };
                string formatofecha = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                try 
                { 
                    // The fixed formats are tried in order with the invariant culture, so a text
                    // whose first two parts are both 12 or less is read day first. Only then does
                    // the current culture get a try, and text that fits neither is returned
                    // unchanged.
                    if (DateTime.TryParseExact(fecha, formatos, 
                                                CultureInfo.InvariantCulture, 
                                                DateTimeStyles.None, out DateTime fechaConvertida))
                    {
                        return fechaConvertida.ToString(formatofecha);
                    }

                    fechaConvertida = ParseFecha(fecha);
                    return fechaConvertida.ToString(formatofecha);
                }
                catch (FormatException)
                {
                    return fecha;
                }
            }
        }
    }
}
