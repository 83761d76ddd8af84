/*
 * Observation row like PrestacionDocObs_MPE_TO, keyed by CODPRESTACIONECONOMICA and
 * CODTIPODOCUMENTO.
 */
namespace FendaNo.Modelo.PE.TO
{
	public class PrestacionDocumentoObs_MPE_TO
	{
		public decimal CODPRESTACIONDOCUMENTOOBS { get; set; }
		public decimal CODPRESTACIONECONOMICA { get; set; }
		public decimal CODTIPODOCUMENTO { get; set; }
		public string OBSERVACIONES { get; set; }
		public DateTime FECHA { get; set; }
		public string USUARIO { get; set; }
	}
}
