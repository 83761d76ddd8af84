/*
 * Observation row with its own key, a document type, text, FECHA and USUARIO.
 */
namespace FendaNo.Modelo.PE.TO
{
	public class PrestacionDocObs_MPE_TO
	{
		public decimal CODPRESTACIONDOCOBS { get; set; }
		public decimal CODPRESTACION { get; set; }
		public decimal CODTIPODOCUMENTOPRE { get; set; }
		public string OBSERVACIONES { get; set; }
		public DateTime FECHA { get; set; }
		public string USUARIO { get; set; }
	}
}
