/*
 * Converts an int to the decimal of equal value; every int fits exactly.
 */
using System;

namespace FendaNo.Comun
{
    public static class NumeroExtension
    {
        public static decimal ToDecimal(this int valor)
        {
            return Convert.ToDecimal(valor);
        }
    }
}
