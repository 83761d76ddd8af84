/*
 * Code, name and an optional CODZONACIUDAD as settable properties, with no logic.
 */
using System;

namespace EvbeLio.FM.Modelo
{
	public class Ciudad_MH
	{
		public decimal CODCIUDAD{ get; set; }
		public string CIUDAD{ get; set; }
		public Nullable<decimal> CODZONACIUDAD{ get; set; }
	}
}
