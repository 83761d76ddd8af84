using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using log4net;

namespace EVROLIN.HG.Comun
{
    /// <summary>
    /// Utilidades generales de HG: registro de excepciones, lectura del appSettings, conversion de
    /// texto a decimal y, por instancia, las funciones de texto de los archivos planos (LPad, RPad,
    /// Substr, Nvl, Decode), que hacen en C# lo mismo que sus homonimas de Oracle.
    /// </summary>
    public class UtilHG
    {
        /// <summary>
        /// Modulo al que pertenecen las utilidades (codigo de modulo de las peticiones).
        /// </summary>
        public static string sModulo = "HG";

        public UtilHG()
        {
        }

        /// <summary>
        /// Evento catch: registra la excepcion en el log de la aplicacion
        /// </summary>
        /// <param name="Ex"></param>
        public static void EventoCatch(Exception Ex)
        {
            // Same logger and levels as UtilHGPrc.EventoCatch: the ThreadAbortException of
            // Response.Redirect/End is not an error, an ApplicationException is a message for the
            // user (Info), anything else is an Error.
            if (Ex == null || Ex is System.Threading.ThreadAbortException)
                return;

            ILog Log = LogManager.GetLogger("EvbeLio");
            if (Ex is ApplicationException)
            {
                if (Log.IsInfoEnabled) Log.Info(Ex.ToString());
            }
            else if (Log.IsErrorEnabled)
                Log.Error(Ex.ToString());
        }

        /// <summary>
        /// Lee una clave del appSettings del web.config/app.config
        /// </summary>
        /// <param name="Clave"></param>
        /// <param name="ValorDefecto">Valor si la clave no existe</param>
        /// <returns></returns>
        public static string LeerAppSettings(string Clave, string ValorDefecto)
        {
            return ConfigurationManager.AppSettings[Clave] ?? ValorDefecto;
        }

        /// <summary>
        /// Convierte un texto digitado a decimal, aceptando punto o coma como separador decimal.
        /// </summary>
        /// <param name="Texto"></param>
        /// <returns></returns>
        public static decimal ObtenerTexto2Decimal(string Texto)
        {
            // Callers test for blank text first; blank or non-numeric text throws FormatException.
            string Numero = Regex.Replace(Texto, @"\s", "");
            int Punto = Numero.LastIndexOf('.');
            int Coma = Numero.LastIndexOf(',');

            // With both signs, the last one is the decimal separator and the other groups
            // thousands: "1.234,5" and "1,234.5" are 1234.5. A sign that appears more than once on
            // its own only groups thousands ("1.234.567"); a single one is the decimal separator,
            // so "12,5" and "12.5" are both 12.5.
            char Decimal;
            char Miles;
            if (Punto >= 0 && Coma >= 0)
            {
                Decimal = Punto > Coma ? '.' : ',';
                Miles = Punto > Coma ? ',' : '.';
            }
            else
            {
                Decimal = Punto >= 0 ? '.' : ',';
                Miles = Decimal == '.' ? ',' : '.';
                if (Numero.Count(c => c == Decimal) > 1)
                {
                    Miles = Decimal;
                    Decimal = ' ';
                }
            }

            Numero = Numero.Replace(Miles.ToString(), "").Replace(Decimal, '.');
            return decimal.Parse(Numero, NumberStyles.Number, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Convierte un texto (valor de configuracion) a decimal
        /// </summary>
        /// <param name="Texto"></param>
        /// <returns>null si el texto no es un numero</returns>
        public static decimal? TextoXDecimal(string Texto)
        {
            decimal Valor;
            if (decimal.TryParse(Texto, NumberStyles.Number, CultureInfo.InvariantCulture, out Valor))
                return Valor;
            return null;
        }

        /// <summary>
        /// Convierte una lista de numeros separados ("1,6,11") en una lista de decimales
        /// </summary>
        /// <param name="Texto"></param>
        /// <param name="Separador"></param>
        /// <returns></returns>
        public static List<decimal> TextoXListaDecimal(string Texto, char Separador = ',')
        {
            // Blank items are skipped ("1,,2" gives 1 and 2); any other item that is not a number
            // throws FormatException.
            List<decimal> Lista = new List<decimal>();
            if (string.IsNullOrWhiteSpace(Texto))
                return Lista;

            foreach (string Item in Texto.Split(Separador))
            {
                if (!string.IsNullOrWhiteSpace(Item))
                    Lista.Add(decimal.Parse(Item.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture));
            }
            return Lista;
        }

        /// <summary>
        /// Quita los espacios de un texto, para comparar nombres sin importar como se espaciaron
        /// </summary>
        /// <param name="Texto"></param>
        /// <returns></returns>
        public static string LimpiarTexto(string Texto)
        {
            if (Texto == null)
                return "";
            return Regex.Replace(Texto, @"\s", "");
        }

        /// <summary>
        /// Rellena a la izquierda hasta Largo caracteres (LPAD de Oracle): un texto mas largo se
        /// corta a los primeros Largo caracteres.
        /// </summary>
        public string LPad(string Texto, int Largo, char Caracter)
        {
            Texto = Texto ?? "";
            if (Largo < 1)
                return "";
            if (Texto.Length >= Largo)
                return Texto.Substring(0, Largo);
            return Texto.PadLeft(Largo, Caracter);
        }

        /// <summary>
        /// Rellena a la derecha hasta Largo caracteres (RPAD de Oracle): un texto mas largo se corta
        /// a los primeros Largo caracteres.
        /// </summary>
        public string RPad(string Texto, int Largo, char Caracter = ' ')
        {
            Texto = Texto ?? "";
            if (Largo < 1)
                return "";
            if (Texto.Length >= Largo)
                return Texto.Substring(0, Largo);
            return Texto.PadRight(Largo, Caracter);
        }

        /// <summary>
        /// Subcadena desde la posicion Inicio (base 1) hasta el final (SUBSTR de Oracle)
        /// </summary>
        public string Substr(string Texto, int Inicio)
        {
            return Substr(Texto, Inicio, int.MaxValue);
        }

        /// <summary>
        /// Subcadena de Largo caracteres desde la posicion Inicio (SUBSTR de Oracle): Inicio es base
        /// 1, 0 cuenta como 1 y un Inicio negativo cuenta desde el final ("12345", -3 da "345").
        /// Fuera del texto da "".
        /// </summary>
        public string Substr(string Texto, int Inicio, int Largo)
        {
            if (string.IsNullOrEmpty(Texto) || Largo < 1)
                return "";
            if (Inicio == 0)
                Inicio = 1;
            else if (Inicio < 0)
                Inicio = Texto.Length + Inicio + 1;
            if (Inicio < 1 || Inicio > Texto.Length)
                return "";
            return Texto.Substring(Inicio - 1, Math.Min(Largo, Texto.Length - Inicio + 1));
        }

        /// <summary>
        /// NVL de Oracle: el valor, o ValorDefecto si es nulo (null, DBNull o texto vacio, que Oracle
        /// trata como nulo)
        /// </summary>
        public object Nvl(object Valor, object ValorDefecto)
        {
            if (Valor == null || Valor is DBNull || (Valor is string && (string)Valor == ""))
                return ValorDefecto;
            return Valor;
        }

        /// <summary>
        /// NVL sobre la columna Indice del registro leido
        /// </summary>
        public object Nvl(IDataRecord Registro, int Indice, object ValorDefecto)
        {
            return Nvl(Registro.GetValue(Indice), ValorDefecto);
        }

        /// <summary>
        /// DECODE de Oracle: Decode(Valor, Busqueda1, Resultado1, Busqueda2, Resultado2, ..., [Defecto]).
        /// Da el resultado de la primera busqueda igual a Valor, si no el defecto (o null si no hay).
        /// </summary>
        public object Decode(object Valor, params object[] Parametros)
        {
            int i;
            for (i = 0; i + 1 < Parametros.Length; i += 2)
            {
                if (Igual(Valor, Parametros[i]))
                    return Parametros[i + 1];
            }
            // An odd count leaves the default as the last parameter.
            return i < Parametros.Length ? Parametros[i] : null;
        }

        /// <summary>
        /// Verifica que el valor no pase de Largo caracteres; si pasa lanza Mensaje como error
        /// </summary>
        public string VerificarLength(string Valor, int Largo, string Mensaje)
        {
            if (Valor != null && Valor.Length > Largo)
                throw new ApplicationException(Mensaje);
            return Valor;
        }

        private static bool Igual(object Valor1, object Valor2)
        {
            // Null matches null, as in Oracle's DECODE. Two numbers compare by value, so decimal 4
            // matches int 4; anything else compares as text.
            bool Nulo1 = Valor1 == null || Valor1 is DBNull;
            bool Nulo2 = Valor2 == null || Valor2 is DBNull;
            if (Nulo1 || Nulo2)
                return Nulo1 && Nulo2;
            if (EsNumerico(Valor1) && EsNumerico(Valor2))
                return Convert.ToDecimal(Valor1) == Convert.ToDecimal(Valor2);
            return Convert.ToString(Valor1, CultureInfo.InvariantCulture) == Convert.ToString(Valor2, CultureInfo.InvariantCulture);
        }

        private static bool EsNumerico(object Valor)
        {
            return Valor is byte || Valor is short || Valor is int || Valor is long || Valor is decimal || Valor is double || Valor is float;
        }
    }
}
