namespace FendaNo.Modelo.FM
{
	/// <summary>
	/// Modelo utilizado para generar archivo de intereses de cesantias
	/// </summary>
	public class PagoIntCesantiasArchivo_M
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
