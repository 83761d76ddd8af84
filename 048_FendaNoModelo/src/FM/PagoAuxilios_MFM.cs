using System;

namespace FendaNo.Modelo.FM
{
	/// <summary>
	/// Modelo para Beneficiario por docente y hijos, relacionado con GALBEDEX
	/// </summary>
	public class PagoAuxilios_MFM
	{
		/// <summary>
		/// Código de Prestación Económica
		/// </summary>
		public decimal CODPRESTACION { get; set; }
		/// <summary>
		/// Código del Auxilio cronograma
		/// </summary>
		public decimal CODAUXILIOBENEFICIARIO { get; set; }
		/// <summary>
		/// Código del Cronograma
		/// </summary>
		public decimal CODCRONOGRAMA { get; set; }
		/// <summary>
		/// Código de Entidad
		/// </summary>
		public decimal CODENTIDAD { get; set; }
		/// <summary>
		/// Código Empleado
		/// </summary>
		public Decimal? CODEMPLEADO { get; set; }
		/// <summary>
		/// Empleado
		/// </summary>
		public string EMPLEADO { get; set; }
		/// <summary>
		/// Beneficiario
		/// </summary>
		public string BENEFICIARIO { get; set; }
		/// <summary>
		/// Valor a Pagar
		/// </summary>
		public decimal? VALOR { get; set; }
		/// <summary>
		/// Estado del Auxilio
		/// </summary>
		public string ESTADO { get; set; }
		/// <summary>
		/// Usuario de creación
		/// </summary>
		public string USUARIOCREACION { get; set; }
		/// <summary>
		/// Fecha de creación
		/// </summary>
		public DateTime FECHACREACION { get; set; }
		/// <summary>
		/// Usuario de modificación
		/// </summary>
		public string USUARIOMODIFICACION { get; set; }
		/// <summary>
		/// Fecha de modificación
		/// </summary>
		public DateTime FECHAMODIFICACION { get; set; }
	}
}
