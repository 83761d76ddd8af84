/*
 * Normalizes text: it collapses runs of whitespace into one space, trims, replaces the listed
 * accented letters and ñ with plain letters, and upper-cases the result. Null, empty or blank
 * input comes back unchanged.
 */
using System;
using System.Text.RegularExpressions;

namespace FendaNo.Modelo.HG.TO
{
    public class FormatoTexto_M_TO
    {
        public static string FormatoTexto(string textoOriginal)
        {

            if (string.IsNullOrWhiteSpace(textoOriginal)) return textoOriginal;

            var sinEspacios = Regex.Replace(textoOriginal, @"\s+", " ").Trim().ToLower();
            // Lower-casing first means only lower-case forms need matching; other accented
            // letters, such as à, pass through. Example: "  Árbol  Pequeño " becomes "ARBOL
            // PEQUENO".
            var sinAcentos = Regex.Replace(sinEspacios, "[áéíóúüñ]", m =>
            {
                switch (m.Value)
                {
                    case "á":
                        return "a";
                    case "é":
                        return "e";
                    case "í":
                        return "i";
                    case "ó":
                        return "o";
                    case "ú":
                        return "u";
                    case "ü":
                        return "u";
                    case "ñ":
                        return "n";
                    default:
                        return m.Value;
                }
            }).ToUpper();

            return sinAcentos;

        }

    }
}
