namespace FendaNo.Modelo.FM
{
	/// <summary>
	/// Modelo utilizado como entrada y salida de los datos de reporte de pagos de pensionados
	/// </summary>
	public class PagoIntCesantiasViewModel
	{
		/// <summary>
		/// CodCronograma
		/// </summary>
		public string CodCronogramaTexto { get; set; }
		/// <summary>
		/// Reportar
		/// </summary>
		public string Reportar { get; set; }
		/// <summary>
		/// Consultar
		/// </summary>
		public string Consultar { get; set; }
	}
}
