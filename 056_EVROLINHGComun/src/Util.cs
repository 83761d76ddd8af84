using System;
using System.Collections.Generic;
using System.Linq;

namespace EVROLIN.HG.Comun
{
    public class Util
    {
        public const decimal Epsilon = 0.0000000001M;

        public Util()
        {
        }

        /// <summary>
        /// Redondea un nro de acuerdo a un método 
        /// </summary>
        /// <param name="Valor">Nro</param>
        /// <param name="Metodo">Método
        /// 1 Truncar (siempre se redondea hacia abajo con decimales)
        /// 2 Redondear (siempre se redondea hacia arriba; con decimales o sin ellos)
        /// 3 Comun (5.4 es 5 en decimales y 5.5 en 6)
        /// 4 Valor decimal y metodo 3
        /// 5 Nuevo metodo estandar de round con método 3 (de acuerdo al parámetro de decimales retorna el resultado).
        ///   Nota: Se coloco en este modulo para evitar relacionar dlls. 
        /// </param>
        /// <param name="Dec">Cantidad de decimales</param>
        /// <returns></returns>
        public static decimal Redondeo(decimal Valor, int Metodo, decimal Dec)
        {
            // Dec is the rounding step. Below 1, only the fractional part is rounded in steps of
            // Dec, and the integer part is added back. Example, Metodo 2 with Valor 12.37 and
            // Dec 0.05: 0.37 / 0.05 = 7.4, rounded up to 8, times 0.05 is 0.40, so the result is
            // 12.40. With Dec 100 and Metodo 1, 1234 becomes 1200.
            long Int = 0;
            decimal TotalD = Valor;

            if (Dec < 1)
            {
                Int = (Int64)Valor;
                Valor = Valor - Int;
            }

            // Dec divides Valor below, so zero is allowed only for Metodo 5, which never uses that
            // division.
            if (Dec == 0 && Metodo != 5)
                throw new ApplicationException("Parámetro inválido en función redondeo (Tercer parámetro no puede ser cero): ");
            if (Dec > 0)
                Valor = Valor / Dec;

            if (Metodo == 1)
                Valor = (Int64)Valor;
            else if (Metodo == 2)
                Valor = decimal.Ceiling(Valor);
            else if (Metodo == 3)
                Valor = decimal.Round(Valor, MidpointRounding.AwayFromZero);
            else if (Metodo == 4)
            {
                Valor = Valor * Dec;
                return decimal.Round(Valor, (Int32)Dec);
            }
            else if (Metodo == 5)
            {
                // Metodo 5 works on the untouched input and reads Dec as a count of decimals, e.g.
                // 2.345 with Dec 2 gives 2.35.
                return decimal.Round(TotalD, (Int32)Dec, MidpointRounding.AwayFromZero);
            }
            else
                throw new ApplicationException("Parámetro inválido (método) en función redondeo");

            if (Dec < 1)
                return (Valor * Dec) + Int;
            else
                return (Valor * Dec);
        }

        /// <summary>
        /// "abc" becomes "'a','b','c'". An empty string makes Substring throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string DividirCaracteres(string Caracteres)
        {
            int i;
            string Lista = "";

            for (i = 0; i <= Caracteres.Length - 1; i++)
                Lista = Lista + "'" + Caracteres[i].ToString() + "',";

            return Lista.Substring(0, Lista.Length - 1);
        }

        public static List<string> ObtenerListaMensajeException(Exception exception)
        {
            List<string> mensajes = new List<string>();

            // Outermost message first, then each inner exception in turn.
            for (Exception ex = exception; ex != null; ex = ex.InnerException)
            {
                mensajes.Add(ex.Message);
            }

            return mensajes;
        }

        public static string ObtenerCadenaMensajeException(Exception exception)
        {
            List<string> mensajes = ObtenerListaMensajeException(exception);
            
            // Trailing dots are trimmed before joining, so "A." and "B." give "A. B" rather than
            // "A.. B.".
            return string.Join(". ", mensajes.Select(x => x.TrimEnd('.')));
        }

        public static bool ValidarNumero(string valor)
        {
            // Parses with the current culture. Null converts to 0 and so counts as a number.
            try
            {
                System.Convert.ToDecimal(valor);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
