/*
 * Holds one payment row with payee identity, bank account and amount for a cronograma. Numeric
 * codes and VALOR default to 0 when unset, while the two dates are nullable and so can be absent.
 */
using System;

namespace FendaNo.Modelo.FM
{
	/// <summary>
	/// Modelo para PagoPensionadoCooperativa
	/// </summary>
	public class PagoPensionadoCooperativa_MFM
	{
		public decimal CODCRONOGRAMA { get; set; }
		public string CODNOMINA { get; set; }
		public decimal CODTIPODOCUMENTO { get; set; }
		public string NUMERODOCUMENTO { get; set; }
		public string NOMBRECOMPLETO { get; set; }
		public string CODTIPOCUENTA { get; set; }
		public string NUMEROCUENTA { get; set; }
		public decimal CODBANCO { get; set; }
		public decimal CODBANCOSUCURSAL { get; set; }
		public decimal VALOR { get; set; }
		public string ESTADO { get; set; }
		public DateTime? FECHAASIGNACION { get; set; }
		public DateTime? FECHAREPORTADO { get; set; }
		public string RESPUESTA { get; set; }
	}
}
