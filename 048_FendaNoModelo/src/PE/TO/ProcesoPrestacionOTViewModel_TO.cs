/*
 * Models for OT: a filter holding its result rows, the row type, a per-CodPrestacion detail model
 * with steps and general information, a step model, a next-step transition, and creation and
 * withdrawal inputs. ProcesoPasos, Procesos and InformacionGeneral start as new objects and can be
 * filled at once, while PresOTActoDetLista starts null.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
	public class ProcesoOTFiltroViewModel_TO
	{
		public decimal CodTipoDocumento { get; set; }
		public string NumeroDocumento { get; set; }
		public decimal CodEmpleado { get; set; }
		public string NombreEmpleado { get; set; }
		public decimal? CodTipoPrestacionPadre { get; set; }
		public decimal? CodTipoPrestacion { get; set; }
		public decimal? CodTipoTramite { get; set; }
		public List<ProcesoPrestacionOT_TO> Procesos { get; set; } = new List<ProcesoPrestacionOT_TO>();
	    public string IdentificacionEmpleado { get; set; }
	    public string SecretariaEmpleado { get; set; }
	    public string TipoIdentificacionEmpleado { get; set; }
	}

	public class ProcesoPrestacionOT_TO
	{
		public decimal CodPrestacion { get; set; }
		public string TipoTramite { get; set; }
		public string TipoPrestacion { get; set; }
		public string ProcesoPaso { get; set; }
		public string Estado { get; set; }
		public DateTime? Fecha { get; set; }
		public string NumeroDocumento { get; set; }
		public decimal CodTipoTramite { get; set; }

		public string RadicadoPorOficio { get; set; }
		public string RadicadoPorOficioNit { get; set; }
	}

	public class ProcesoPrestacionOTViewModel_TO
	{
		public decimal CodPrestacion { get; set; }
		public bool PuedeDesistir { get; set; }
		public bool AprobarActoAdministrativo { get; set; }
		public List<ProcesoPasoOTMD_TO> ProcesoPasos { get; set; } = new List<ProcesoPasoOTMD_TO>();
		public InformacionGeneralOT_TO InformacionGeneral { get; set; } = new InformacionGeneralOT_TO();
	    public string IdentificacionEmpleado { get; set; }
	    public string NombreEmpleado { get; set; }
	    public string SecretariaEmpleado { get; set; }
	}

	public class ProcesoPasoOTMD_TO
	{
		public decimal CodProcesoPaso { get; set; }
		public string ProcesoPaso { get; set; }
		public string Descripcion { get; set; }
		public decimal CodResponsable { get; set; }
		public decimal CodTipoPaso { get; set; }
		/// <summary>
		/// Fecha is a string here, not DateTime, so its format is set by whoever fills it, and
		/// sorting it orders text, not dates.
		/// </summary>
		public string Fecha { get; set; }
		public string EstadoPrestacion { get; set; }
		public string Usuario { get; set; }
		/// <summary>
		/// Existe is a separate bool, and nothing here ties it to CodProcesoPrestacion or
		/// CodEstadoPaso being non-null, so callers must set these consistently.
		/// </summary>
		public bool Existe { get; set; }
		public decimal? CodProcesoPrestacion { get; set; }
		public decimal? CodEstadoPaso { get; set; }
		public bool EsEstadoProcesoActo { get; set; }
		/// <summary>
		/// Not initialized, unlike ProcesoPasos in the parent model, so it is null until assigned
		/// and must be checked before iteration.
		/// </summary>
		public List<PresOTActoDetItem_M_TO> PresOTActoDetLista { get; set; }
	}

	/// <summary>
	/// Carries only the two outcome members of ProcesoAccion_MPE_TO: the next step and the
	/// resulting state.
	/// </summary>
	public class ProcesoAccionOT_M_TO
	{
		public decimal? CODPROCESOPASOSIGUIENTE { get; set; } // Acepta null
		public decimal CODESTADOPRESTACION { get; set; }

	}


	//ModelosOT 
	public class CrearOTViewModel_TO
	{
		public decimal CodTipoDocumento { get; set; }
		public string NumeroDocumento { get; set; }
		public decimal CodEmpleado { get; set; }
		public string NombreEmpleado { get; set; }
		/// <summary>
		/// Unlike in ProcesoOTFiltroViewModel_TO, the parent type, type and tramite codes here are
		/// non-nullable, so each reads 0 if not set.
		/// </summary>
		public decimal CodTipoPrestacionPadre { get; set; }
		public decimal CodTipoPrestacion { get; set; }
		public decimal CodTipoTramite { get; set; }
		public decimal CodProcesoPaso { get; set; }
		public decimal CodEntidad { get; set; }
		public decimal Edad { get; set; }
	    public string IdentificacionEmpleado { get; set; }
	    public string RadicadoPorOficio { get; set; }
	    public string SecretariaEmpleado { get; set; }
	    public string TipoIdentificacionEmpleado { get; set; }
	}

	public class InformacionGeneralOT_TO
	{
		public string TipoTramite { get; set; }
		public DateTime? Fecha { get; set; }
		public string Estado { get; set; }
		public DateTime? FechaRadicado { get; set; }
		public string NumeroRadicado { get; set; }
		public string Prestacion { get; set; }
		public string TipoPrestacion { get; set; }
		/// <summary>
		/// CodEstado is a nullable code kept next to the Estado label, and either can be set
		/// without the other.
		/// </summary>
		public decimal? CodEstado { get; set; }
		public string RadicadoPorOficio { get; set; }
	}

	/// <summary>
	/// Withdrawal input with the same four members as DesistirPensionViewModel_TO.
	/// CodMotivoDesistimiento reads 0 if not set, and DesistirParte1 is a string.
	/// </summary>
	public class DesistirOTViewModel_TO
	{
		public decimal CodPrestacion { get; set; }
		public decimal CodMotivoDesistimiento { get; set; }
		public string ObsDesistimiento { get; set; }
		public string DesistirParte1 { get; set; }
	}

}
