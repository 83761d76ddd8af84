/*
 * Alert list entry with its integer count, and a detail row with benefit, entity, employee,
 * procedure, schedule and value fields.
 */
namespace FendaNo.Modelo.FM
{
	public class AlertaViewModel
	{
		public string Alerta { get; set; }
		/// <summary>
		/// CodAlerta is a string here but a decimal in Alerta2ViewModel.
		/// </summary>
		public string CodAlerta { get; set; }
		public int Cantidad { get; set; }
	}

	public class DetalleAlertaViewModel
	{
		/// <summary>
		/// Numeric fields in the detail row are nullable, so missing values stay null rather than
		/// 0.
		/// </summary>
		public decimal? CODPRESTACIONECONOMICA { get; set; }
		public string ENTIDAD { get; set; }
		public string TIPOPRESTACION { get; set; }
		public string ESTADOPRESTACION { get; set; }
		public decimal? CODEMPLEADO { get; set; }
		public string EMPLEADO { get; set; }
		public string TIPOTRAMITE { get; set; }
		public string APLICOCRONOGRAMA { get; set; }
		public string CODCRONOGRAMA { get; set; }
		public decimal? VALOR { get; set; }
	}
}
