using FendaNo.Modelo.FM;

namespace FendaNo.Modelo.FM
{
	public class ValidarAfiliacionRequest_M
	{
		public int Cantidad { get; set; }
		public decimal CodAfiliado { get; set; }
		/// <summary>
		/// Afiliado starts null, so code reading a request must handle one that carries only
		/// CodAfiliado.
		/// </summary>
		public Afiliado_MFM Afiliado { get; set; } = null;

		/// <summary>
		/// Indica si se debe usar el motor de pensionados
		/// </summary>
		public bool UsarMotorPensionados { get; set; }
	}
}
