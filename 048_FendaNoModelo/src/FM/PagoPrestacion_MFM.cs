using System;

namespace FendaNo.Modelo.FM
{
	/// <summary>
	/// Modelo para Pago
	/// </summary>
	public class PagoPrestacion_MFM
	{
		/// <summary>
		/// Código de Pago
		/// </summary>
		public decimal CODPRESTACIONECONOMICA { get; set; }
		/// <summary>
		/// CODCRONOGRAMA
		/// </summary>
		public decimal CODCRONOGRAMA { get; set; }
		/// <summary>
		/// CODENTIDAD
		/// </summary>
		public decimal CODENTIDAD { get; set; }
		/// <summary>
		///CODTIPODOCUMENTO
		/// </summary>
		public decimal CODTIPODOCUMENTO { get; set; }
		/// <summary>
		/// NUMERODOCUMENTO
		/// </summary>
		public string NUMERODOCUMENTO { get; set; }
		/// <summary>
		/// VALOR and VALORPAGO are held separately, and nothing in this model derives one from the
		/// other.
		/// </summary>
		public decimal VALOR { get; set; }
		public decimal VALORPAGO { get; set; }
		/// <summary>
		/// The liquidation dates are not nullable, so an unset period reads as DateTime.MinValue.
		/// </summary>
		public DateTime FECHAINILIQUIDACION { get; set; }
		public DateTime FECHAFINLIQUIDACION { get; set; }
		public string ESTADO { get; set; }
		public decimal CODTIPOPRESTACION { get; set; }
	}
}
