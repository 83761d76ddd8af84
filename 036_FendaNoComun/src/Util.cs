/*
 * Static helpers shared across the program. They include a reversible XOR encoding keyed by a
 * constant and validators paired with Obtener methods that throw ApplicationException on bad
 * input. Other helpers do 30-day-month date arithmetic built on DateDiff and GetWeeks, flatten
 * exception chains, substitute @(Name) placeholders, screen SQL text for keywords and normalize
 * text. No method keeps state between calls. A round trip needs Encriptar and Desencriptar to
 * expand the key the same way.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;

namespace FendaNo.Comun
{
    public static class Util
    {
        private const String password = "<ENCRYPTION_KEY>";

        /// <summary>
        /// Encripta una cadena
        /// </summary>
        /// <returns>Cadena en hexadecimal con valores de la cadena recibida, encriptada</returns>
        public static string Encriptar(string entrada)
        {
            string s;
            string encriptado = "";
            string a_encriptar = "";
            uint letra1;
            uint letra2;
            uint letraencriptada;
            int i;
            int j = 0;
            // Inputs shorter than 10 characters are space-padded to 10, so the output has at least
            // 20 hex digits; Desencriptar's TrimEnd removes this padding, along with any trailing
            // spaces the input already had.
            if (entrada.Length < 10)
                entrada += new String(' ', 10 - entrada.Length);

            // The XOR uses the decimal code of each key character, written out as digits and
            // concatenated, not the characters themselves. Every value XORed is therefore a digit
            // character, 48 to 57, taken cyclically through j.
            for (i = 0; i < password.Length; i++)
                a_encriptar += Convert.ToInt16(password[i]).ToString();

            for (i = 0; i < entrada.Length; i++)
            {
                letra1 = ((uint)a_encriptar[j]); j++;
                if (!(j < a_encriptar.Length)) j = 0;
                letra2 = ((uint)entrada[i]);
                letraencriptada = letra1 ^ letra2;
                // Each XOR result becomes uppercase two-digit hex; for example, a key digit '5'
                // (53) XOR 'A' (65) gives 116, emitted as "74".
                s = string.Format("{0:x2}", letraencriptada).ToUpper();
                if (s.Length < 2) s = "0" + s;
                encriptado += s;
            }

            return encriptado;

        }


        /// <summary>
        /// función que desencripta una cadena 
        /// </summary>
        /// <returns>String desencriptado</returns>
        public static string Desencriptar(string entrada)
        {
            string s;
            string desencriptado = "";
            string a_encriptar = "";
            int letra1;
            int letra2;
            int letradesencriptada;
            int i;
            int j = 0;

            for (i = 0; i < password.Length; i++)
                a_encriptar += (int)password[i];

            // Builds the same digit string as Encriptar and reads two hex digits per character in
            // the same cyclic key order, so XOR with the same digit restores the code: 53 XOR 116
            // is 65, 'A'. Input of odd length makes Substring throw on the last pair.
            for (i = 0; i < entrada.Length; i += 2)
            {
                letra1 = ((int)a_encriptar[j]); j++;
                if (!(j < a_encriptar.Length)) j = 0;
                s = entrada.Substring(i, 2);
                letra2 = Convert.ToInt16(s, 16);
                letradesencriptada = letra1 ^ letra2;
                desencriptado += (char)letradesencriptada;
            }
            return desencriptado.TrimEnd();
        }


        /// <summary>
        /// Valida un valor numero
        /// </summary>
        public static bool ValidarNumero(String valor)
        {
            try
            {
                // Parses with the current culture's number format; a null string converts to 0 and
                // counts as valid, while empty or non-numeric text returns false.
                Convert.ToDecimal(valor);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Valida una fecha para que se puede convertir sin errores
        /// </summary>
        /// <returns>bool</returns>
        public static bool ValidarFechaDataPicker(String valor)
        {
            try
            {
                // The expected format is the current culture's short date pattern with each '/'
                // changed to '-'. Under "dd/MM/yyyy", "05-03-2024" passes and "05/03/2024" fails.
                DateTime.ParseExact(valor, CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.Replace("/", "-"), null);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Valida una fecha para que se puede convertir sin errores
        /// </summary>
        /// <returns>bool</returns>
        public static bool ValidarFecha(String valor, string formato)
        {
            try
            {
                DateTime.ParseExact(valor, formato, null);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public static bool ValidarFecha(String valor)
        {
            try
            {
                Convert.ToDateTime(valor);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Valida y obtiene un valor fecha desde un textbox
        /// </summary>
        public static DateTime ObtenerFechaDataPicker(String valor)
        {
            // Each Obtener method checks with its matching Validar method, then parses again the
            // same way, turning a failure into an ApplicationException that names the value.
            if (!ValidarFechaDataPicker(valor))
            {
                throw new ApplicationException("Error obteniendo el valor de la fecha: " + valor);
            }
            return DateTime.ParseExact(valor, CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.Replace("/", "-"), null);
        }

        public static DateTime ObtenerFecha(String valor, string formato)
        {
            if (!ValidarFecha(valor, formato))
            {
                throw new ApplicationException("Error obteniendo el valor de la fecha: " + valor);
            }
            return DateTime.ParseExact(valor, formato, null);
        }
        public static DateTime ObtenerFecha(String valor)
        {
            if (!ValidarFecha(valor))
            {
                throw new ApplicationException("Error obteniendo el valor de la fecha: " + valor);
            }
            return Convert.ToDateTime(valor);
        }

        public static string ConvertirAFechaParaQuery(DateTime fecha)
        {
            // Always emits Oracle TO_DATE syntax without time of day, whatever ProveedorBD says; 5
            // March 2024 becomes TO_DATE('20240305', 'yyyyMMdd').
            return "TO_DATE('" + fecha.ToString("yyyyMMdd") + "', 'yyyyMMdd')";
        }

        private static List<string> ObtenerListaMensajeException(Exception exception)
        {
            List<string> listaMensajes = new List<string>();
            for (Exception _exceptionAux = exception; _exceptionAux != null; _exceptionAux = _exceptionAux.InnerException)
            {
                listaMensajes.Add(_exceptionAux.Message);
            }
            return listaMensajes;
        }

        public static string ObtenerCadenaMensajeException(Exception exception)
        {
            List<string> listaMensajes = ObtenerListaMensajeException(exception);
            // Messages run from the outermost exception inward, with trailing periods stripped
            // before joining: "Failed." with inner "Timeout." gives "Failed. Timeout". A null
            // exception gives an empty string.
            return String.Join(". ", listaMensajes.Select(x => x.TrimEnd('.')));
        }

        public static int DiferenciaDias(DateTime FechaIni, DateTime FechaFin)
        {
            int dias = 0;
            int dias_mes_aux = 0;
            int dias_mes = 0;
            int modificador = 1;

            // Orders the dates so FechaIni is the earlier one; modificador records a swap so the
            // count comes back negative.
            if (FechaIni > FechaFin)
            {
                DateTime auxiliar = FechaIni;
                FechaIni = FechaFin;
                FechaFin = auxiliar;
                modificador = -1;
            }

            // Counts days as if every month had 30, inclusive of both ends; equal dates give 1,
            // except equal dates on day 31, which give 0.
            if (FechaIni == FechaFin && FechaIni.Day == 31)
                return 0;
            else
            {
                if (FechaIni.Day == 31)
                    FechaIni = FechaIni.AddDays(1);

                dias_mes_aux = FechaIni.Day;
                dias_mes = FechaFin.Day;

                // An end date on the last day of its month counts as day 30, so 29 February 2024
                // and 31 March both become 30.
                if (dias_mes == Util.UltimoDia(FechaFin))
                    dias_mes = 30;

                // DateDiff "M" compares only month and year fields, and it is called with the
                // dates reversed, hence Math.Abs. For 15 Jan to 20 Mar 2024 the count is 2*30 +
                // (20-15) + 1 = 66, and for 1 Jan to 29 Feb 2024 it is 1*30 + (30-1) + 1 = 60.
                dias = modificador * (Math.Abs(Util.DateDiff("M", FechaFin, FechaIni)) * 30 + (dias_mes - dias_mes_aux) + 1);
            }

            return dias;
        }

        public static int UltimoDia(DateTime Fecha)
        {
            return DateTime.DaysInMonth(Fecha.Year, Fecha.Month);
        }

        public static int DateDiff(string datePart, DateTime startDate, DateTime endDate)
        {
            TimeSpan timeSpan = endDate - startDate;
            int weeks;
            int StartMonth = startDate.Month;
            int EndMonth = endDate.Month;
            int StartYear = startDate.Year;
            int EndYear = endDate.Year;

            int months;
            int yearsToMonths = 0;

            // Months come from month and year fields only, ignoring days: 31 Jan to 1 Feb counts
            // as 1 and 1 Feb to 28 Feb as 0. weeks holds the result for every datePart, and an
            // unknown datePart throws.
            months = EndMonth - StartMonth;
            yearsToMonths = EndYear - StartYear;
            months += (yearsToMonths * 12);

            switch (datePart.ToUpper())
            {
                case "WW":
                case "DW":
                    weeks = Util.GetWeeks(startDate, endDate);
                    break;
                case "M":
                    weeks = months;
                    break;
                case "YY":
                case "YYYY":
                    weeks = yearsToMonths;
                    break;
                case "QQ":
                case "QQQQ":
                    weeks = (int)Math.Ceiling((Decimal)timeSpan.Days / 90);
                    break;
                case "MI":
                case "N":
                    weeks = (int)timeSpan.TotalMinutes;
                    break;
                case "HH":
                    weeks = (int)timeSpan.TotalHours;
                    break;
                case "SS":
                    weeks = (int)timeSpan.TotalSeconds;
                    break;
                case "MS":
                    weeks = (int)timeSpan.TotalMilliseconds;
                    break;
                case "D":
                    weeks = timeSpan.Days;
                    break;

                default:
                    throw new ApplicationException("DatePart invalida en funcion DateDiff");
            }
            return weeks;
        }

        public static int GetWeeks(DateTime stdate, DateTime eddate)
        {

            // Under 7 days, including negative spans, the result is 1 only when the start weekday
            // is later than the end weekday in the Sunday-first DayOfWeek order. Saturday to
            // Monday gives 1 and Monday to Friday gives 0.
            TimeSpan tsp = eddate - stdate;
            //if less than 7  
            if (tsp.Days < 7)
            {
                if (stdate.DayOfWeek > eddate.DayOfWeek)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                // The loop counts 7-day steps needed to pass last, then drops one unless the end
                // is a Sunday. For Monday 1 to Monday 15 January 2024, last = (14 - 7) + 1 = 8 and
                // the loop ends at 3. The Monday end lowers that to 2, matching the Sundays of 7
                // and 14 January.
                int last = (tsp.Days - 7) + ((int)stdate.DayOfWeek);

                int iWeekend = 0;
                int i = 0;
                for (iWeekend = 1, i = 0; i < last; iWeekend++)
                {
                    i = i + 7;
                }

                if ((iWeekend > 1) && (eddate.DayOfWeek != DayOfWeek.Sunday))
                {
                    iWeekend--;
                }

                return iWeekend;
            }
        }

        public static int CalcularEdad(DateTime fechaNacimiento)
        {
            // Uses the local clock, so the result changes over time; a birth date in the future
            // gives a negative age.
            var fechaActual = DateTime.Now;
            int edad = fechaActual.Year - fechaNacimiento.Year;

            // Ajustar si el cumpleaños aún no ha ocurrido este año
            if (fechaActual.Month < fechaNacimiento.Month ||
                (fechaActual.Month == fechaNacimiento.Month && fechaActual.Day < fechaNacimiento.Day))
            {
                edad--;
            }

            return edad;
        }

        public static string ReemplazarObjetoEnTexto<T>(string texto, T objeto)
        {
            // Uses the public properties of the runtime type. Each case-sensitive @(PropertyName)
            // token becomes the value's ToString, or a single space when the value is null, so
            // "Total: @(Total)" with Total 5 gives "Total: 5". ReemplazarDiccionarioEnTexto does
            // the same with dictionary keys.
            if (objeto == null) return texto;

            Type tipo = objeto.GetType();
            PropertyInfo[] propiedades = tipo.GetProperties();

            foreach (PropertyInfo propiedad in propiedades)
            {
                object valor = propiedad.GetValue(objeto);
                texto = texto.Replace("@(" + propiedad.Name + ")", valor?.ToString() ?? " ");
            }

            return texto;
        }

        public static string ReemplazarDiccionarioEnTexto(string texto, IDictionary<string, object> diccionario)
        {
            if (diccionario == null) return texto;
            foreach (string llave in diccionario.Keys)
                texto = texto.Replace("@(" + llave + ")", diccionario[llave]?.ToString() ?? " ");
            return texto;
        }

        public static bool EsConsultaValida(string consulta)
        {
            // Upper-cases and turns whitespace and '(' into spaces, so "delete\nfrom t" and
            // "exec(x)" both show a keyword followed by a space and are rejected. The match is by
            // substring, so "LAST_UPDATE " is rejected too.
            consulta = Regex.Replace(consulta.ToUpperInvariant(), @"[\s(]", " ");

            return !(consulta.Contains("INSERT ") || consulta.Contains("UPDATE ") ||
                     consulta.Contains("DELETE ") || consulta.Contains("CREATE ") ||
                     consulta.Contains("DROP ") || consulta.Contains("ALTER ") || consulta.Contains("EXEC "));
        }

        public static string FormatoTexto(string textoOriginal)
        {
            if (string.IsNullOrWhiteSpace(textoOriginal))
                return textoOriginal;

            // Collapses whitespace runs, trims, lower-cases, replaces the listed accented letters
            // and ñ, then upper-cases, so "  José   Peña " becomes "JOSE PENA". Lower-casing first
            // lets the pattern list only lowercase forms.
            string textoNormalizado = Regex.Replace(textoOriginal, @"\s+", " ");
            textoNormalizado = textoNormalizado.Trim();
            textoNormalizado = textoNormalizado.ToLower();
            string textoSinAcentos = Regex.Replace(textoNormalizado, "[áéíóúüñ]", match =>
            {
                switch (match.Value)
                {
                    case "á": return "a";
                    case "é": return "e";
                    case "í": return "i";
                    case "ó": return "o";
                    case "ú": return "u";
                    case "ü": return "u";
                    case "ñ": return "n";
                    default: return match.Value;
                }
            });
            string textoFormato = textoSinAcentos.ToUpper();
            return textoFormato;
        }
    }
}
