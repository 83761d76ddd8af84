namespace FendaNo.Modelo.FM
{
	/// <summary>
	/// Modelo para Parentesco relacionado con GALBEDEX
	/// </summary>
	public class Parentesco_MFM
	{
		/// <summary>
		/// Código de Parentesco
		/// </summary>
		public decimal CODPARENTESCO { get; set; }
		/// <summary>
		/// Descripción de Parentesco 
		/// </summary>
		public string PARENTESCO { get; set; }
		/// <summary>
		/// ESNOVEDADPADRECOTIZANTE
		/// </summary>
		public string ESNOVEDADPADRECOTIZANTE { get; set; }
	}
}
