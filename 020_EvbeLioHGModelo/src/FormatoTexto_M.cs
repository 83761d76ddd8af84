/*
 * Normalizes free text in three steps. It collapses whitespace, trims and lowercases the text. It
 * then replaces á, é, í, ó, ú, ü and ñ with plain letters. Finally it uppercases the result.
 */
using System;
using System.Runtime.Remoting.Messaging;
using System.Text.RegularExpressions;

namespace EvbeLio.HG.Modelo
{
	public class FormatoTexto_M
	{
		/// <summary>
		/// Null, empty or blank input is returned unchanged. For example, "  José  Núñez " becomes
		/// "josé núñez", then "jose nunez", then "JOSE NUNEZ".
		/// </summary>
		public static string FormatoTexto(string textoOriginal)
		{
			if (string.IsNullOrWhiteSpace(textoOriginal))
				return textoOriginal;
			// 1) minúsculas, trim y colapsar espacios
			string texto = Regex.Replace(textoOriginal, @"\s+", " ").Trim().ToLower();
			// 2) quitar tildes
			texto = Regex.Replace(texto, @"[áéíóúüñ]", m =>
			{
				switch (m.Value)
				{
					case "á": return "a";
					case "é": return "e";
					case "í": return "i";
					case "ó": return "o";
					case "ú": return "u";
					case "ü": return "u";
					case "ñ": return "n";
					default: return m.Value;
				}
			});
			// 3) todo a mayúsculas
			texto = texto.ToUpper();
			return texto;
		}
	}
}
