namespace FendaNo.Modelo.FM
{
	/// <summary>
	/// Modelo utilizado como entrada y salida de los datos de Resultado Pago
	/// </summary>
	public class ResultadoPagoViewModel
	{
		/// <summary>
		/// Código de Cronograma
		/// </summary>
		public string CODCRONOGRAMA { get; set; }
		/// <summary>
		/// Código de la Prestación Económica
		/// </summary>
		public string CODPRESTACIONECONOMICA { get; set; }
		/// <summary>
		/// Código del Empleado
		/// </summary>
		public string CODEMPLEADO { get; set; }
		/// <summary>
		/// Código del Beneficiario de la Prestación Económica
		/// </summary>
		public string CODBENEFICIARIOSOLICITUD { get; set; }
		/// <summary>
		/// Código del Tipo de Documento del Beneficiario de la Prestación Económica
		/// </summary>
		public string CODTIPODOCUMENTO { get; set; }
		/// <summary>
		/// Número de Documento del Beneficiario de la Prestación Económica
		/// </summary>
		public string NUMDOCUMENTO { get; set; }
		/// <summary>
		/// Código del Tipo de la Prestación Económica
		/// </summary>
		public string CODTIPOPRESTACION { get; set; }
		/// <summary>
		/// Descripción Tipo de la Prestación Económica
		/// </summary>
		public string TIPOPRESTACION { get; set; }
		/// <summary>
		/// Código del Banco
		/// </summary>
		public string CODBANCO { get; set; }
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
		public string VALOR { get; set; }
		/// <summary>
		/// Porcentaje de pago a la Prestación Económica
		/// </summary>
		public string PORCENTAJE { get; set; }
		/// <summary>
		/// Valor a pagar a la Prestación Económica según el Porcentaje de pago
		/// </summary>
		public string VALORFINAL { get; set; }
		/// <summary>
		/// Código del Estado de la Prestación Económica
		/// </summary>
		public string CODESTADOPRESTACION { get; set; }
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
		public string FECHAPAGO { get; set; }
		/// <summary>
		/// VALORNUMERO
		/// </summary>
        public decimal VALORNUMERO { get; set; }
		/// <summary>
		/// VALORFINALNUMERO
		/// </summary>
		public decimal VALORFINALNUMERO { get; set; }
		/// <summary>
		/// Código de la Entidad
		/// </summary>
		public string CODENTIDAD { get; set; }
		/// <summary>
		/// Nombre de la Entidad
		/// </summary>
		public string ENTIDAD { get; set; }
	}
}
