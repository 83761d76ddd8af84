namespace FendaNo.Modelo.FM
{
	/// <summary>
	/// Modelo utilizado como entrada y salida de los datos de reporte de pagos de pensionados
	/// </summary>
	public class PagoPensionadosArchivo_M
	{
		/// <summary>
		/// CodCronograma
		/// </summary>
		public string CodCronogramaTexto { get; set; }

		/// <summary>
		/// CODNOMINA (Numérico)
		/// </summary>
		public decimal? ConsecutivoDesde { get; set; }
	}
}
