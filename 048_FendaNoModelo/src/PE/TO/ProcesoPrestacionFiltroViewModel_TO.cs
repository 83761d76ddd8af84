/*
 * Three models: a filter model that also carries its list of result rows, the row type, and a
 * per-CodPrestacionEconomica model with steps and general information. The list members and
 * InformacionGeneral are created with each instance, so callers can add to them or read them
 * without a null check.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
	public class ProcesoPrestacionFiltroViewModel_TO
	{
		public decimal CodTipoDocumento { get; set; }
		public string NumeroDocumento { get; set; }
		public decimal CodEmpleado { get; set; }
		public string NombreEmpleado { get; set; }
		/// <summary>
		/// These filters are nullable, so each can be left null, unlike CodTipoDocumento and
		/// CodEmpleado, which read 0 when unset.
		/// </summary>
		public decimal? CodTipoPrestacionPadre { get; set; }
		public decimal? CodTipoPrestacion { get; set; }
		public decimal? CodTipoTramite { get; set; }
		/// <summary>
		/// The BUE members are a second, separate set of document, name and access-reason values,
		/// and nothing here copies them from the main set.
		/// </summary>
		public decimal CodTipoDocumentoBUE { get; set; }
		public string NumeroDocumentoBUE { get; set; }
		public string NombreEmpleadoBUE { get; set; }
		public decimal MotivoAccesoBUE { get; set; }
		public List<ProcesoPrestacion_TO> Procesos { get; set; } = new List<ProcesoPrestacion_TO>();
	    public string IdentificacionEmpleado { get; set; }
	    public string SecretariaEmpleado { get; set; }
	    public string TipoIdentificacionEmpleado { get; set; }
	}

	public class ProcesoPrestacion_TO
	{
		public decimal CodPrestacionEconomica { get; set; }
		public string TipoPrestacion { get; set; }
		public decimal CodTipoTramite { get; set; }
		public string TipoTramite { get; set; }
		public string ProcesoPaso { get; set; }
		public string EstadoPrestacion { get; set; }
		public string RadicadoPorOficio { get; set; }
		public string RadicadoPorOficioNit { get; set; }
		public decimal? CodTipoPrestacionPadre { get; set; }
		public decimal? CodTipoPrestacion { get; set; }
		public DateTime? FechaSolicitud { get; set; }
	}

	public class ProcesoPrestacionViewModel_TO
	{
		public decimal CodPrestacionEconomica { get; set; }
		public bool PuedeDesistir { get; set; }
		public bool AprobarActoAdministrativo { get; set; }
		public string RadicadoPorOficio { get; set; }
		public List<ProcesoPasoMD_TO> ProcesoPasos { get; set; } = new List<ProcesoPasoMD_TO>();
		public InformacionGeneral_TO InformacionGeneral { get; set; } = new InformacionGeneral_TO();
	}
}
