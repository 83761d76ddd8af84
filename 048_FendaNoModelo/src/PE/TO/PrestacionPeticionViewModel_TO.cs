/*
 * View data for a request screen. It holds identifiers, text fields, a process list and five bool
 * flags that default to false. Archivo is a string, and nothing here builds it from a byte array.
 * ProcesoActoLista starts null.
 */
namespace FendaNo.Modelo.PE.TO
{
	public class PrestacionPeticionViewModel_TO
	{
		public decimal CodPeticion { get; set; }
		public string Peticion { get; set; }
		public string Archivo { get; set; }
		public string NombreArchivo { get; set; }
		public decimal CodPrestacionActo { get; set; }
		public decimal CodPrestacionEconomica { get; set; }
		public string Aprobar { get; set; }
		public string Usuario { get; set; }
		public string Rol { get; set; }
		public string Motivo { get; set; }
		public string NombreOriginal { get; set; }
		public List<ProcesoActo_MPE_TO> ProcesoActoLista { get; set; }
		public bool EsUsuario { get; set; }
		/// <summary>
		/// The bools are independent; nothing in this class keeps PasaAFirma, EsProcesoFirma and
		/// TieneFirma consistent.
		/// </summary>
		public bool PasaAFirma { get; set; }
		public bool EsProcesoFirma { get; set; }
		public bool TieneFirma { get; set; }
		public string PeticionEstado { get; set; }
		public bool PuedeReiniciarPeticion { get; set; }
	}
}
