using System;
using FendaNo.Modelo.PE;

namespace FendaNo.Modelo.FM
{
	/// <summary>
	/// Modelo para resultado del pago de la Prestación Económica
	/// </summary>
	public class ResultadoPago_MPE
	{
		/// <summary>
		/// Código de Cronograma
		/// </summary>
		public string CODCRONOGRAMA { get; set; }
		/// <summary>
		/// Código de la Prestación Económica
		/// </summary>
		public decimal? CODPRESTACIONECONOMICA { get; set; }
		/// <summary>
		/// Código del Empleado
		/// </summary>
		public decimal? CODEMPLEADO { get; set; }
		/// <summary>
		/// Código del Beneficiario de la Prestación Económica
		/// </summary>
		public decimal? CODBENEFICIARIOSOLICITUD { get; set; }
		/// <summary>
		/// Código del Tipo de Documento del Beneficiario de la Prestación Económica
		/// </summary>
		public decimal? CODTIPODOCUMENTO { get; set; }
		/// <summary>
		/// Número de Documento del Beneficiario de la Prestación Económica
		/// </summary>
		public string NUMDOCUMENTO { get; set; }
		/// <summary>
		/// Código del Tipo de la Prestación Económica
		/// </summary>
		public decimal? CODTIPOPRESTACION { get; set; }
		/// <summary>
		/// Descripción Tipo de la Prestación Económica
		/// </summary>
		public string TIPOPRESTACION { get; set; }
		/// <summary>
		/// Código del Banco
		/// </summary>
		public decimal? CODBANCO { get; set; }
		/// <summary>
		/// Descripción del Banco
		/// </summary>
		public string BANCO { get; set; }
		/// <summary>
		/// Código Tipo de Cuenta del Beneficiario de la Prestación Económica
		/// </summary>
		public string CODCUENTATIPO { get; set; }
		/// <summary>
		/// Descripción del Tipo de la Cuenta del Beneficiario de la Prestación Económica
		/// </summary>
		public string CUENTATIPO { get; set; }
		/// <summary>
		/// Número de la Cuenta del Beneficiario de la Prestación Económica
		/// </summary>
		public string NUMCUENTA { get; set; }
		/// <summary>
		/// Valor a Pagar a la Prestación Económica
		/// </summary>
		public decimal? VALOR { get; set; }
		/// <summary>
		/// Porcentaje de pago a la Prestación Económica
		/// </summary>
		public decimal? PORCENTAJE { get; set; }
		/// <summary>
		/// Valor a pagar a la Prestación Económica según el Porcentaje de pago
		/// </summary>
		public decimal? VALORFINAL { get; set; }
		/// <summary>
		/// Código del Estado de la Prestación Económica
		/// </summary>
		public decimal? CODESTADOPRESTACION { get; set; }
		/// <summary>
		/// Descripción del Estado de la Prestación Económica
		/// </summary>
		public string ESTADOPRESTACION { get; set; }
		/// <summary>
		/// Respuesta del Pago de la Prestación Económica
		/// </summary>
		public string RESPUESTAPAGO { get; set; }
		/// <summary>
		/// Fecha del Pago de la Prestación Económica
		/// </summary>
		public DateTime? FECHAPAGO { get; set; }
		/// <summary>
		/// Código de la Entidad
		/// </summary>
		public decimal? CODENTIDAD { get; set; }
		/// <summary>
		/// Nombre de la Entidad
		/// </summary>
		public string ENTIDAD { get; set; }
	}
}
