/*
 * Data shapes for transfer requests: a search filter with its result lists, the creation input,
 * the step-by-step process view, the full request record, its liquidation, and its weeks, personal
 * data and documents. SolicitudTraslado_M gathers most of the others into one object.
 * LiquidacionTraslado_M repeats many of its fields without sharing a base type, so a change to one
 * does not reach the other. None of these types computes or validates anything; list properties
 * with initializers start empty, while those without start null.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Every criterion is nullable or a string, so each can be left without a value.
    /// </summary>
    public class TrasladoAporteFiltroViewModel 
    {
        public decimal? CodEmpleado { get; set; }
        public decimal? CodTipoPrestacion { get; set; }
        public decimal? CodSubTipoPrestacion { get; set; }
        public decimal? CodTipoTramite { get; set; }
        public string NombreEmpleado { get; set; }
        public decimal? CodSolicitante { get; set; }
        public decimal? CodEstadoSolicitud { get; set; }
        public string UsuarioAsignado { get; set; }
        /// <summary>
        /// Holds a second user name next to UsuarioAsignado; the type itself does not relate the
        /// two.
        /// </summary>
        public string NuevoUsuarioAsignado { get; set; }
        /// <summary>
        /// Nothing here checks that FechaIniSolicitud precedes FechaFinSolicitud.
        /// </summary>
        public DateTime? FechaIniSolicitud { get; set; }
        public DateTime? FechaFinSolicitud { get; set; }
        public decimal? CodEntidad { get; set; }
        public string Entidad { get; set; }

        /// <summary>
        /// Both result lists start empty, so a fresh filter can be iterated without null checks.
        /// </summary>
        public List<TrasladoAporte_M> Procesos { get; set; } = new List<TrasladoAporte_M>();
        public List<ProcesoTrasladoFiltroItem> FiltroLista { get; set; } = new List<ProcesoTrasladoFiltroItem>();
    }

    public class TrasladoAporte_M
    {
        public decimal CodPrestacion { get; set; }
        /// <summary>
        /// Spelled CodTipoprestacion with a lower-case p, unlike the CodTipoPrestacion used
        /// elsewhere; binding by name needs this exact spelling.
        /// </summary>
        public decimal CodTipoprestacion { get; set; }
        public string TipoPrestacion { get; set; } 
        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }
        public string ProcesoPaso { get; set; }
        public string EstadoPrestacion { get; set; }
    }  

    /// <summary>
    /// Input for creating a transfer request. Its dates are non-nullable DateTime, whereas
    /// Traslado_M has nullable FechaEstado and Fecharadicado, so copying from Traslado_M needs a
    /// value for any null.
    /// </summary>
    public class CrearTrasladoAporteVM
    {
        public decimal CodEmpleado { get; set; }       
        public decimal CodTipoPrestacion { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public decimal CodPrestacion { get; set; }
        public decimal CodEstadoPrestacionTraslado { get; set; }
        public decimal CodSolicitante { get; set; }
        public string Solicitante { get; set; }
        public DateTime FechaStatus { get; set; }
        public DateTime FechaSolicitud { get; set; }
        public DateTime FechaEstado { get; set; }
        public DateTime Fecharadicado { get; set; }
        public string NumeroRadicado { get; set; }
        public string UsuarioAsignado { get; set; }
        public string FondoPension { get; set; }
        /// <summary>
        /// CodFondoPension and CodCuentaTipo are strings, while most other codes in this type are
        /// decimal.
        /// </summary>
        public string CodFondoPension { get; set; }
        public string Empleado { get; set; }
        public string NumeroCuenta { get; set; } 
        /// <summary>
        /// Named codBanco with a lower-case c, the same spelling as in Traslado_M.
        /// </summary>
        public decimal codBanco { get; set; }
        public string CodCuentaTipo { get; set; } 
        public decimal? CodCertificado { get; set; }      
        public DateTime FechaEntradaVigenciaEntidad { get; set; }
        /// <summary>
        /// SemanasTraslado and CodCertificado may be null; the DateTime fields around them default
        /// to DateTime.MinValue when unset.
        /// </summary>
        public decimal? SemanasTraslado { get; set; }
        public DateTime FechaInicioEmpleado { get; set; }
    }

    /// <summary>
    /// Process view of one request, holding a PuedeDesistir flag, its steps and general data. Both
    /// ProcesoPasos and InformacionGeneral are created with the object, so neither is null unless
    /// set to null.
    /// </summary>
    public class ProcesoPrestacionTraslado
    {
        public decimal CodPrestacion { get; set; }
        public bool PuedeDesistir { get; set; }
        public List<ProcesoPasoTraslado> ProcesoPasos { get; set; } = new List<ProcesoPasoTraslado>();
        public InformacionGeneralTraslado InformacionGeneral { get; set; } = new InformacionGeneralTraslado();
    }

    public class ProcesoPasoTraslado
    {        
        /// <summary>
        /// CodProcesoPrestacion and CodPrestacion are nullable, so a step can be described without
        /// them.
        /// </summary>
        public decimal? CodProcesoPrestacion { get; set; }
        public decimal? CodPrestacion { get; set; }
        public decimal CodProcesoPaso { get; set; }
        public string ProcesoPaso { get; set; }
        public string ProcesoPasoDescripcion { get; set; }
        public decimal? CodEstadoPaso { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
        /// <summary>
        /// FechaCrea is held as a string, not a DateTime, so any formatting happens before the
        /// value is stored here.
        /// </summary>
        public string FechaCrea { get; set; }
        public string UsuarioCrea { get; set; }
        public decimal CodResponsable { get; set; }
        /// <summary>
        /// Existe is a bool here, while TrasladoDocumento.Existe is a decimal.
        /// </summary>
        public bool Existe { get; set; }
        /// <summary>
        /// Orden is a decimal; nothing in this type keeps a list of steps sorted by it.
        /// </summary>
        public decimal Orden { get; set; }
    }    

    /// <summary>
    /// Summary of a request's type, subtype, procedure, state and filing number; only the state
    /// code may be null.
    /// </summary>
    public class InformacionGeneralTraslado
    {
        public decimal CodTipoPrestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
        public string NumRadicado { get; set; }
    }

    /// <summary>
    /// Full record of one transfer request, including fund, bank and entity data.
    /// </summary>
    public class Traslado_M
    {
        public decimal CodEmpleado { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }
        public decimal CodPrestacion { get; set; }
        public decimal CodEstadoPrestacionTraslado { get; set; }
        public string EstadoPrestacionTraslado { get; set; }
        public decimal CodSolicitante { get; set; }
        public string Solicitante { get; set; }
        public DateTime FechaStatus { get; set; }
        public DateTime FechaSolicitud { get; set; }
        /// <summary>
        /// FechaEstado and Fecharadicado may be null here, but not in CrearTrasladoAporteVM.
        /// </summary>
        public DateTime? FechaEstado { get; set; }
        public DateTime? Fecharadicado { get; set; }
        public string NumeroRadicado { get; set; }
        public string UsuarioAsignado { get; set; }
        public string FondoPension { get; set; }
        public string CodFondoPension { get; set; }
        public string NitFondo { get; set; }
        public string CorreoFondo { get; set; }
        /// <summary>
        /// The *Confirmar fields hold a second entry of the mail and phone values; this type does
        /// not compare them.
        /// </summary>
        public string CorreoFondoConfirmar { get; set; }
        public string CelularFondo { get; set; }
        public string CelularFondoConfirmar { get; set; }
        public string Empleado { get; set; }
        public string NumeroCuenta { get; set; }
        public decimal codBanco { get; set; }
        public string Banco { get; set; }
        public string CodCuentaTipo { get; set; }
        public string CuentaTipo { get; set; }
        public decimal? CodCertificado { get; set; }      
        public DateTime FechaEntradaVigenciaEntidad { get; set; }
        public decimal? SemanasTraslado { get; set; }
        public DateTime FechaInicioEmpleado { get; set; }
        public string NombreEntidad { get; set; }
        public decimal? CodEntidad { get; set; }
        public string DireccionAFP { get; set; }
    }

    /// <summary>
    /// Aggregate of one request. Documentos and LogProceso start as empty lists; Prestacion,
    /// Traslado, PrestacionInfo, RegistroSemanas, TiempoServicio, LiquidacionPrestacion and
    /// TrasladoActo start null and must be assigned before use.
    /// </summary>
    public class SolicitudTraslado_M
    {        
        public PrestacionTraslado_M Prestacion { get; set; }
        public Traslado_M Traslado { get; set; }
        public PrestacionInfoTraslado_M PrestacionInfo { get; set; } 
        public List<RegistroSemanasTraslado_M> RegistroSemanas { get; set; }
        public List<TrasladoDocumento> Documentos { get; set; } = new List<TrasladoDocumento>();
        public List<LogProcesoTraslado_MPE> LogProceso { get; set; } = new List<LogProcesoTraslado_MPE>();

        /// <summary>
        /// These bool flags default to false until set.
        /// </summary>
        public bool PuedeDesistir { get; set; }
        public bool PuedeEditar { get; set; }

        public bool PuedeGestionar { get; set; }

        public bool PuedeAdjuntar { get; set; }

        public bool AutorizaNotificacion { get; set; }

        public string TextoAutorizaNotificacion { get; set; }

        /// <summary>
        /// CodEstadoPaso and Observacion have the same names and types as in
        /// ActualizarPrestacionTraslado_M, but the two types are not linked.
        /// </summary>
        public decimal CodEstadoPaso { get; set; }
        public bool EsOrdenValido { get; set; }
        public string Observacion { get; set; }

        public string Suspendido { get; set; }
        public TiemposDeServicioBonosTrasladosViewModel TiempoServicio { get; set; }
        public LiquidacionTraslado_M LiquidacionPrestacion { get; set; }
        /// <summary>
        /// Typed TrasladoActo_M, which is a different type from TrasladoActo_MPE.
        /// </summary>
        public TrasladoActo_M TrasladoActo { get; set; }
    }

    /// <summary>
    /// Liquidation view of a request. It repeats the core fields and flags of SolicitudTraslado_M
    /// without the documents, log or act, and it adds detail rows.
    /// </summary>
    public class LiquidacionTraslado_M
    {
        public PrestacionTraslado_M Prestacion { get; set; }
        public Traslado_M Traslado { get; set; }
        public PrestacionInfoTraslado_M PrestacionInfo { get; set; }       
        public List<RegistroSemanasTraslado_M> RegistroSemanas { get; set; }

        public bool PuedeDesistir { get; set; }
        public bool PuedeEditar { get; set; }

        public bool PuedeGestionar { get; set; }

        public bool PuedeAdjuntar { get; set; }

        public bool AutorizaNotificacion { get; set; }

        public string TextoAutorizaNotificacion { get; set; }

        public decimal CodEstadoPaso { get; set; }
        public bool EsOrdenValido { get; set; }
        public string Observacion { get; set; }

        public string Suspendido { get; set; }

        /// <summary>
        /// Detail rows start as an empty list; the same list type sits on
        /// TiemposDeServicioTrasladoViewModel.
        /// </summary>
        public List<LiqVinculacionTrasladoPreDet> LiqVinculacionDetLista { get; set; } = new List<LiqVinculacionTrasladoPreDet>();
    }

    /// <summary>
    /// One period of weeks on a request. SemanasTraslados is stored as given; nothing here derives
    /// it from FechaIni and FechaFin or checks their order.
    /// </summary>
    public class RegistroSemanasTraslado_M
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }
        public decimal  SemanasTraslados { get; set; }
    }

    public class PrestacionTraslado_M
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodProcesoPrestacion { get; set; }
        public decimal CodEmpleado { get; set; }
    }

    /// <summary>
    /// Personal, contact, job and bank details of a person on a request.
    /// </summary>
    public class PrestacionInfoTraslado_M
    {
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumDocumento { get; set; }
        /// <summary>
        /// FechaNacimiento and Edad are both stored and both nullable; neither is computed from the
        /// other here.
        /// </summary>
        public DateTime? FechaNacimiento { get; set; }
        public decimal? Edad { get; set; }
        public string Direccion { get; set; }
        public decimal? CodCiudadResidencia { get; set; }
        public string Email { get; set; }
        public string EmailConfirmar { get; set; }
        public string Telefono { get; set; }
        public string TelefonoConfirmar { get; set; }
        public string CodCargoEmpresa { get; set; }
        public string CargoEmpresa { get; set; }
        public decimal? CodCargoNivel { get; set; }
        public string CargoNivel { get; set; }
        public string CodDependencia { get; set; }
        public string Dependencia { get; set; }
        public decimal? CodCiudadUbicacionLaboral { get; set; }
        public decimal? CodBanco { get; set; }
        public string CodCuentaTipo { get; set; }
        public string NumeroCuenta { get; set; }
        /// <summary>
        /// As with the mail and phone fields, the confirmation copy of the account number is not
        /// compared here.
        /// </summary>
        public string NumeroCuentaConfirmar { get; set; }
        public decimal? NumVinculacion { get; set; }
    }

    /// <summary>
    /// One document of a request with its validation state. EsObligatorio and EsValido are strings,
    /// Existe is a decimal, and Criterios starts null.
    /// </summary>
    public class TrasladoDocumento
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string TipoDocumento { get; set; }
        public decimal CodTDocumentoTraslado { get; set; }
        public string EsObligatorio { get; set; }
        public string NombreOriginal { get; set; }
        public string Ruta { get; set; }
        public string EsValido { get; set; }
        public decimal Existe { get; set; }
        public string Observaciones { get; set; }
        public List<TrasladoDocumentoCriterio> Criterios { get; set; }
    }

    /// <summary>
    /// One criterion check on a document; Cumple is a string and Fase is a decimal.
    /// </summary>
    public class TrasladoDocumentoCriterio
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public decimal CodCriterio { get; set; }
        public string Criterio { get; set; }
        public string Cumple { get; set; }
        public decimal Fase { get; set; }
    }

    /// <summary>
    /// Groups observations by request and document type; Observaciones starts null.
    /// </summary>
    public class TrasladoDocumentoObservacion
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public List<ObservacionDocumentoTraslado> Observaciones { get; set; }
    }

    /// <summary>
    /// One observation entry, keyed by CodTraslado where the sibling types use CodPrestacion; its
    /// Fecha is non-nullable.
    /// </summary>
    public  class ObservacionDocumentoTraslado
    {
        public decimal CodTrasladoDocObs { get; set; }
        public decimal CodTraslado { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string Observacion { get; set; }
        public DateTime Fecha { get; set; }
        public string Usuario { get; set; }
    }  
}
