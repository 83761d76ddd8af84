/*
 * Links an act and its state to an optional CODPETICION and PETICION text.
 */
namespace FendaNo.Modelo.PE.TO
{
	public class PrestacionActoPeticion_M_TO
	{
		public decimal CODPRESTACIONACTO { get; set; }
		public decimal CODESTADOACTO { get; set; }
		public decimal? CODPETICION { get; set; }
		public string PETICION { get; set; }
	}
}
