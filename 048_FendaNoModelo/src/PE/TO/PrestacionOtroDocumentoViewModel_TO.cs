/*
 * View data with one PrestacionOtroDocumento_MPE, a list of them and a string type code, written
 * with fully qualified names.
 */
namespace FendaNo.Modelo.PE.TO
{
	public class PrestacionOtroDocumentoViewModel_TO
	{
		public FendaNo.Modelo.Particular.PE.PrestacionOtroDocumento_MPE PrestacionOtroDocumento_MPE { get; set; }
		public List<FendaNo.Modelo.Particular.PE.PrestacionOtroDocumento_MPE> PrestacionOtroDocumentoLista { get; set; }
		public string CodTipoOtroDocumento { get; set; }
	}
}
