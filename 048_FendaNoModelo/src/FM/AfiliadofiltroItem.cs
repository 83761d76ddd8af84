/*
 * One result row for AfiliadoViewModel.FiltroLista, pairing numeric codes with display text such
 * as TipoAfiliado and Estado.
 */
namespace FendaNo.Modelo.FM
{
	public class AfiliadofiltroItem
	{
		/// <summary>
		/// Not nullable, so unset reads 0.
		/// </summary>
		public decimal CodTipoDocumento { get; set; }
		public string? NumeroDocumento { get; set; }
		public string? Nombre { get; set; }
		public decimal CodTipoAfiliado { get; set; }
		public string? TipoAfiliado { get; set; }
		public string? Telefono { get; set; }
		public string? Celular { get; set; }
		public string? Direccion { get; set; }
		public string? Estado { get; set; }
	}
}
