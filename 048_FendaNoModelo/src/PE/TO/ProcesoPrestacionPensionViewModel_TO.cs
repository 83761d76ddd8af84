/*
 * Pension models: a filter with BUE values and result rows, the row type, a detail model with
 * steps and general information, a step model, a next-step transition, a creation input with
 * recognized prestaciones, a general-information block and a withdrawal input. Lists and
 * InformacionGeneral start as new objects, so they are empty rather than null, while
 * PensionActoDetLista starts null.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
	public class ProcesoPrestacionPensionFiltroViewModel_TO
	{
		public decimal CodTipoDocumento { get; set; }
		public string NumeroDocumento { get; set; }
		/// <summary>
		/// CodEntidad is nullable here, while CrearPensionViewModel_TO keeps it as a plain decimal.
		/// </summary>
		public decimal? CodEntidad { get; set; }
		public decimal CodEmpleado { get; set; }
		public string NombreEmpleado { get; set; }
		public decimal? CodTipoTramite { get; set; }
		public decimal CodTipoDocumentoBUE { get; set; }
		public string NumeroDocumentoBUE { get; set; }
		public string NombreEmpleadoBUE { get; set; }
		public decimal MotivoAccesoBUE { get; set; }
		public List<ProcesoPrestacionPension_TO> Procesos { get; set; } = new List<ProcesoPrestacionPension_TO>();
	    public string IdentificacionEmpleado { get; set; }
	    public string SecretariaEmpleado { get; set; }
	}

	public class ProcesoPrestacionPension_TO
	{
		public decimal CodPrestacion { get; set; }
		public string TipoTramite { get; set; }
		public string TipoPension { get; set; }
		public string ProcesoPaso { get; set; }
		public string Estado { get; set; }
		public DateTime? Fecha { get; set; }
		public string NumeroDocumento { get; set; }
		public string RadicadoPorOficio { get; set; }
		public string RadicadoPorOficioNit { get; set; }
		/// <summary>
		/// RadicadoPorOficio/RadicadoPorOficioNit and RadicadoPor/RadicadoPorNit are distinct
		/// pairs, and nothing here fills one pair from the other.
		/// </summary>
		public string RadicadoPor { get; set; }
		public string RadicadoPorNit { get; set; }
		/// <summary>
		/// EsFallo is a plain bool, so a row that never sets it reads false.
		/// </summary>
		public bool EsFallo { get; set; }
	}

	public class ProcesoPrestacionPensionViewModel_TO
	{
		public decimal CodPrestacion { get; set; }
		public bool PuedeDesistir { get; set; }
		public bool AprobarActoAdministrativo { get; set; }
		public List<ProcesoPasoPensionMD_TO> ProcesoPasos { get; set; } = new List<ProcesoPasoPensionMD_TO>();
		public InformacionGeneralPension_TO InformacionGeneral { get; set; } = new InformacionGeneralPension_TO();
	    public string IdentificacionEmpleado { get; set; }
	    public string NombreEmpleado { get; set; }
	    public string SecretariaEmpleado { get; set; }
	}

	public class ProcesoPasoPensionMD_TO
	{
		public decimal CodProcesoPaso { get; set; }
		public string ProcesoPaso { get; set; }
		public string Descripcion { get; set; }
		public decimal CodResponsable { get; set; }
		public decimal CodTipoPaso { get; set; }
		/// <summary>
		/// Fecha is text, not a date, so ordering or comparing it works on the string.
		/// </summary>
		public string Fecha { get; set; }
		public string EstadoPrestacion { get; set; }
		public bool Existe { get; set; }
		public decimal? CodProcesoPrestacion { get; set; }
		public decimal? CodEstadoPaso { get; set; }
		public bool EsEstadoProcesoActo { get; set; }
		/// <summary>
		/// Null until assigned, so check it before looping.
		/// </summary>
		public List<PensionActoDetItem_M_TO> PensionActoDetLista { get; set; }
	}

	/// <summary>
	/// Same two-member outcome as ProcesoAccionOT_M_TO, with the state held under the pension name.
	/// </summary>
	public class ProcesoAccionPension_M_TO
	{
		public decimal? CODPROCESOPASOSIGUIENTE { get; set; } // Acepta null
		public decimal CODESTADOPRESTACIONPENSION { get; set; }

	}

	public class CrearPensionViewModel_TO
	{
		public decimal CodTipoDocumento { get; set; }
		public decimal CodTipoTramitePension { get; set; }
		public string TipoTramitePension { get; set; }
		public string NumeroDocumento { get; set; }
		public decimal CodProcesoPaso { get; set; }
		public decimal CodEntidad { get; set; }
		/// <summary>
		/// CodEmpleado is nullable here, unlike in CrearOTViewModel_TO, so this model can hold no
		/// employee code at all.
		/// </summary>
		public decimal? CodEmpleado { get; set; }
		public decimal CodRegimenPension { get; set; }
		public string RegimenPension { get; set; }
		public decimal Edad { get; set; }
		/// <summary>
		/// SemanasCotizadas and DiasCotizados are both non-nullable and independent, and nothing
		/// here converts one into the other, so each must be filled on its own.
		/// </summary>
		public decimal SemanasCotizadas { get; set; }
		public decimal DiasCotizados { get; set; }
		public decimal? DiasAus { get; set; }
		public decimal CodTipoPension { get; set; }
		/// <summary>
		/// EsUsuarioExterno pairs with the text MotivoUsuarioExterno, and nothing here requires the
		/// text when the flag is true.
		/// </summary>
		public bool EsUsuarioExterno { get; set; }
		public string MotivoUsuarioExterno { get; set; }
		/// <summary>
		/// Each of these bools has a text twin (ESSOLICITUDSUSTITUCIONTEXTO,
		/// EsSolicitudMesadaHerederosTexto), and this class does not keep each pair in step.
		/// </summary>
		public bool EsSolicitudSustitucion { get; set; }
		public string ESSOLICITUDSUSTITUCIONTEXTO { get; set; }
		public bool EsSolicitudMesadaHerederos { get; set; }
		public string EsSolicitudMesadaHerederosTexto { get; set; }
		public string PreguntaInvalidezMensaje { get; set; }
		public string PreguntaFallecidoMensaje { get; set; }
		public string NombreEmpleado { get; set; }
		public decimal CodTipoDocumentoBUE { get; set; }
		public string NumeroDocumentoBUE { get; set; }
		public string NombreEmpleadoBUE { get; set; }
		public decimal MotivoAccesoBUE { get; set; }
		/// <summary>
		/// Starts as an empty list, so it can be appended to directly.
		/// </summary>
		public List<PrestacionReconocida_TO> PrestacionesReconocidas { get; set; } = new List<PrestacionReconocida_TO>();

	    public string IdentificacionEmpleado { get; set; }
	    public string RadicadoPorOficio { get; set; }
	    public string SecretariaEmpleado { get; set; }
	}

	public class InformacionGeneralPension_TO
	{
		public string TipoTramite { get; set; }
		public DateTime? Fecha { get; set; }
		public string Estado { get; set; }
		public DateTime? FechaRadicado { get; set; }
		public string NumeroRadicado { get; set; }
		public decimal? CodEstado { get; set; }
		public string RadicadoPorOficio { get; set; }
    }

	public class PrestacionReconocida_TO
	{
		public decimal CodPrestacion { get; set; }
		/// <summary>
		/// The three dates and Valor are non-nullable, so an entry missing any of them holds
		/// DateTime.MinValue or 0 instead of null.
		/// </summary>
		public DateTime FechaReconocimiento { get; set; }
		public string TipoPension { get; set; }
		public DateTime FechaActo { get; set; }
		public DateTime FechaNotifica { get; set; }
		public decimal Valor { get; set; }
	}

	/// <summary>
	/// Same four members as DesistirOTViewModel_TO.
	/// </summary>
	public class DesistirPensionViewModel_TO
	{
		public decimal CodPrestacion { get; set; }
		public decimal CodMotivoDesistimiento { get; set; }
		public string ObsDesistimiento { get; set; }
		public string DesistirParte1 { get; set; }
	}

}
