/*
 * Result of an affiliation check with the affiliate, a count, its code, an UltimosAfiliados list
 * and lists of schema names.
 */
using System.Collections.Generic;
using FendaNo.Modelo.FM;

namespace FendaNo.Modelo.FM
{
	public class ValidarAfiliacionResponse_M
	{
		public Afiliado_MFM Afiliado { get; set; }
		public int AfiliadosCantidad { get; set; }
		public decimal CodAfiliado { get; set; }
		public List<Afiliado_MFM> UltimosAfiliados { get; set; }
		/// <summary>
		/// Explicitly null, so missing lists read as null, not empty.
		/// </summary>
		public List<string> EsquemasIncompletos { get; set; } = null;
		public List<string> EsquemasCompletos { get; set; } = null;

	}
}
