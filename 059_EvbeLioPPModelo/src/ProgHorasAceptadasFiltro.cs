/*
 * Carries the accepted-hours fields posted from the browser, with dates as strings.
 */
namespace EvbeLio.PP.Modelo
{
    // filtro que se envia en el ajax por javascript o jquery
    public class ProgHorasAceptadasFiltro
    {
		public decimal CODPROGHORAACEPTADA { get; set; }
		public decimal CODPROGRAMACION { get; set; }
		public decimal CODPROGRAMACIONDET { get; set; }
		public decimal CODEMPLEADO { get; set; }
		public decimal NUMVINCULACION { get; set; }
		public decimal VINCULACIONDET { get; set; }
		/// <summary>
		/// The start, end and registration dates stay as text here, unlike the DateTime fields of
		/// ProgHorasAceptadas_MPP. Nothing in this class parses or checks them.
		/// </summary>
		public string FECHAHORAINI { get; set; }
		public string FECHAHORAFIN { get; set; }
		public string FECHAREGISTRO { get; set; }
		public decimal HORASACEPTADAS { get; set; }
		public string OBSERVACIONES { get; set; }
		public string REPROGRAMADO { get; set; }
    }
}
