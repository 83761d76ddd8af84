using System;

namespace FendaNo.Modelo.FM
{
	/// <summary>
	/// Modelo de Rango de valor UPC
	/// </summary>
	public class RangoUPC_MH
	{
		/// <summary>
		/// CODRANGOUPC
		/// </summary>
		public decimal CODRANGOUPC { get; set; }
		/// <summary>
		/// EDADDESDE
		/// </summary>
		public decimal EDADDESDE { get; set; }
		/// <summary>
		/// EDADHASTA
		/// </summary>
		public decimal EDADHASTA { get; set; }
		/// <summary>
		/// CODZONACIUDAD
		/// </summary>
		public decimal CODZONACIUDAD { get; set; }
		/// <summary>
		/// VALORUPC
		/// </summary>
		public decimal VALORUPC { get; set; }
		/// <summary>
		///FECHAINI
		/// </summary>
		public DateTime FECHAINI { get; set; }
		/// <summary>
		/// FECHAFIN
		/// </summary>
		public DateTime FECHAFIN { get; set; }
		/// <summary>
		/// ACTIVO
		/// </summary>
		public string ACTIVO { get; set; }
	}
}
