/*
 * Extension methods that read typed values from request and process parameter lists by position.
 * ValorParametro finds the first entry with the given Posicion and converts its text by Tipo: "N"
 * becomes decimal, "C" is returned as is, and "F" is parsed as an eight-digit year-month-day
 * DateTime. The two overloads behave the same and differ only in list element type.
 */
namespace EvbeLio.FM.Proceso
{
    using EvbeLio.FM.Modelo;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class FMExtension
    {
        /// <summary>
        /// Lets callers test for a position before calling ValorParametro, which throws when the
        /// position is absent.
        /// </summary>
        public static bool ExisteParametro(this List<PeticionFMParametro> parametros, int posicion)
        {
            return parametros.Exists(x => x.Posicion == posicion);
        }

        public static object ValorParametro(this List<PeticionFMParametro> parametros, int posicion)
        {
            // With duplicate positions, the first entry in the list wins.
            PeticionFMParametro parametro = parametros.FirstOrDefault(x => x.Posicion == posicion);
            if (parametro == null)
                throw new ApplicationException(String.Format("No se encuentra un parametro en la posición {0}", posicion));

            try
            {
                switch (parametro.Tipo)
                {
                    case "N":
                        // Convert.ToDecimal without a provider uses the current culture's decimal
                        // separator.
                        return Convert.ToDecimal(parametro.Valor);
                    case "C":
                        return parametro.Valor;
                    case "F":
                        // The format must match exactly, and the null provider means the current
                        // culture.
                        return DateTime.ParseExact(parametro.Valor, "yyyyMMdd", null);
                    default:
                        throw new ApplicationException("Tipo de parametro desconocido (" + parametro.Tipo + ")");
                }
            }
            catch (Exception ex)
            {
                // This also catches the unknown-type exception thrown above, so that message
                // reaches callers wrapped after "Error formateando el valor del parametro: ".
                throw new ApplicationException("Error formateando el valor del parametro: " + ex.Message);
            }
        }

        /// <summary>
        /// Same lookup and conversion rules as the overload above, applied to process parameters.
        /// </summary>
        public static object ValorParametro(this List<ProcesoFMParametro> parametros, int posicion)
        {
            ProcesoFMParametro parametro = parametros.FirstOrDefault(x => x.Posicion == posicion);
            if (parametro == null)
                throw new ApplicationException(String.Format("No se encuentra un parametro en la posición {0}", posicion));

            try
            {
                switch (parametro.Tipo)
                {
                    case "N":
                        return Convert.ToDecimal(parametro.Valor);
                    case "C":
                        return parametro.Valor;
                    case "F":
                        return DateTime.ParseExact(parametro.Valor, "yyyyMMdd", null);
                    default:
                        throw new ApplicationException("Tipo de parametro desconocido (" + parametro.Tipo + ")");
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error formateando el valor del parametro: " + ex.Message);
            }
        }
    }
}
