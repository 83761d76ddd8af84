using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace FendaNo.Comun.HG.TO
{
    /// <summary>
    /// Utilidades de texto que los procesos TO piden como UtilHG_TO (las de EVROLIN.HG.Comun.UtilHG del lado EvbeLio):
    /// ObtenerTexto2Decimal con la misma lógica (también como extensión del texto), EsNumero la de Validar_TO.
    /// </summary>
    public static class UtilHG_TO
    {
        /// <summary>
        /// Convierte un texto digitado a decimal, aceptando punto o coma como separador decimal.
        /// </summary>
        public static decimal ObtenerTexto2Decimal(this string Texto)
        {
            string Numero = Regex.Replace(Texto, @"\s", "");
            int Punto = Numero.LastIndexOf('.');
            int Coma = Numero.LastIndexOf(',');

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

        public static bool EsNumero(this string Valor)
        {
            return Validar_TO.EsNumero(Valor);
        }
    }
}
