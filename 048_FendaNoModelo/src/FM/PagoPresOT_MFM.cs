using System;

namespace FendaNo.Modelo.FM
{
	/// <summary>
	/// Modelo para PagoPresOT relacionado con GALBEDEX
	/// </summary>
	public class PagoPresOT_MFM
	{
		/// <summary>
		/// Código de Prestación Económica
		/// </summary>
		public decimal CODPRESTACION { get; set; }
		/// <summary>
		/// Código de Cronograma
		/// </summary>
		public decimal CODCRONOGRAMA { get; set; }
		/// <summary>
		/// Código de Entidad
		/// </summary>
		public decimal CODENTIDAD { get; set; }
		/// <summary>
		/// Estado del Link de la Prestación
		/// </summary>
		public string ESTADO { get; set; }
		/// <summary>
		/// Código de Beneficiario por OT
		/// </summary>
		public decimal CODBENEFICIARIOOT { get; set; }
		/// <summary>
		/// Código de Empleado (o Pensionado)
		/// </summary>
		public decimal CODEMPLEADO { get; set; }
		/// <summary>
		/// Empleado
		/// </summary>
		public string EMPLEADO { get; set; }
		/// <summary>
		/// Beneficiario por OT
		/// </summary>
		public string BENEFICIARIO { get; set; }
		/// <summary>
		/// Valor a pagar por OT
		/// </summary>
		public decimal VALOR { get; set; }
		/// <summary>
		/// Usuario de Creación
		/// </summary>
		public string USUARIOCREACION { get; set; }
		/// <summary>
		/// Fecha de creación
		/// </summary>
		public DateTime FECHACREACION { get; set; }
		/// <summary>
		/// Usuario de Modificación
		/// </summary>
		public string USUARIOMODIFICACION { get; set; }
		/// <summary>
		/// Fecha de Modificación
		/// </summary>
		public DateTime FECHAMODIFICACION { get; set; }
	}
}
