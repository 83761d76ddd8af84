/*
 * Gathers in one object the state of one request: its codes, state and type flags, radicado and
 * payment data, representative details and several nested objects. Property initializers create
 * DatosEmpleado, Pension, Fallo, CtrlOT, Cesantias, Auxilios and ListaMotivoNegacion, so a new
 * instance can be read through them without null checks. Respuesta, Prestacion, PensionSustitucion
 * and ObservacionEmpleadoLista start as null and must be filled before use. SelectListItem ties
 * the type to ASP.NET MVC.
 */
using FendaNo.Modelo.PE;
using System;
using System.Collections.Generic;
using System.Web.Mvc;

namespace EvbeLio.PE.Modelo
{
    public class SolicitudOTViewModel
    {
        /// <summary>
        /// Does nothing; all defaults come from the property initializers, which run before this
        /// body.
        /// </summary>
        public SolicitudOTViewModel()
        {
        }
        public decimal CodProcesoPrestacion { get; set; }
        public decimal CodPrestacion { get; set; }
        public decimal CodPrestacionRef { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public decimal CodTipoPrestacionPadre { get; set; }
        public string TipoTramite { get; set; }
        /// <summary>
        /// FechaSolicitud is a string while the other dates are DateTime, so it is neither parsed
        /// nor validated here.
        /// </summary>
        public string FechaSolicitud { get; set; }
        public DateTime? FechaDeceso { get; set; }
        public bool EsEditar { get; set; }
        public bool EsOrdenValido { get; set; }
        public bool CertificaInformacion { get; set; }
        public string CertificaTexto { get; set; }
        public bool AutorizaNotificacion { get; set; }
        public string AutorizaTexto { get; set; }
        public string EmailAlterno { get; set; }
        public bool EsUsuarioExt { get; set; }
        public decimal CodMotivo { get; set; }
        public string Observacion { get; set; }
        public string NumRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public string NumActo { get; set; }
        public DateTime? FechaActo { get; set; }
        public DateTime? FechaNotificacion { get; set; }
        public DateTime? FechaPago { get; set; }
        public decimal? ValorPagado { get; set; }
        public string NumeroProceso { get; set; }
        /// <summary>
        /// FechaEjecutoria is non-nullable and reads DateTime.MinValue when unset, unlike the
        /// nullable dates around it. FalloOT has a field with the same name and type.
        /// </summary>
        public DateTime FechaEjecutoria { get; set; }
        public string Descripcion { get; set; }
        public string NumCuenta { get; set; }
        public decimal? CodBanco { get; set; }
        public string CodCuentaTipo { get; set; }
        /// <summary>
        /// The Represent-suffixed fields that follow hold the representative's identity and contact
        /// data. All of them are nullable or strings and stay null until set.
        /// </summary>
        public bool EsApoderado { get; set; }
        public decimal? CodTipoPersonaRepresent { get; set; }
        public decimal? CodTipoDocumentoRepresent { get; set; }
        public string NumDocumentoRepresent { get; set; }
        public string Nombre1Represent { get; set; }
        public string Nombre2Represent { get; set; }
        public string Apellido1Represent { get; set; }
        public string Apellido2Represent { get; set; }
        public string NumeroTarjetaRepresent { get; set; }
        public decimal? CodParentescoRepresent { get; set; }
        public string EmailRepresent { get; set; }
        public string TelefonoRepresent { get; set; }
        public string MovilRepresent { get; set; }
        public string DireccionRepresent { get; set; }
        public decimal? CodCiudadRepresent { get; set; }
        /// <summary>
        /// These type flags are independent booleans; nothing here stops more than one of them from
        /// being true at once.
        /// </summary>
        public bool EsPension { get; set; }
        public bool EsAuxilio { get; set; }
        public bool EsCesantias { get; set; }
        public bool EsFallo { get; set; }
        public bool EsAjuste { get; set; }
        public bool EsReliquidacion { get; set; }
        public bool EsAjusteCesantia { get; set; }
        public string Liquidar { get; set; }
        public decimal NumVinculacionRef { get; set; }
        public string TipoPre { get; set; }
        public decimal CodTipoPrestacionHomologo { get; set; }
        public decimal CodTipoPrestacionHomologoPensionado { get; set; }
        public string Suspendido { get; set; }
        public bool HabilitarTodasLasOpciones { get; set; }
        public bool HabilitarOtrosDocumentos { get; set; }
        public bool MostrarOtrosDocumentos { get; set; }
        public decimal? CodTipoCesantia { get; set; }
        public decimal? CodMotivoCesantia { get; set; }
        public decimal? CodMotivoCambioRegimen { get; set; }
        public decimal? CodRegimenParcial { get; set; }
        public DateTime? RegimenParcialFechaDesde { get; set; }
        public DateTime? RegimenParcialFechaHasta { get; set; }
        public string CodHabilitaRegimenParcial { get; set; }
        public string Empleado { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public DateTime? FechaRetiro { get; set; }
        public decimal UltimoSalario { get; set; }
        /// <summary>
        /// Null by default, unlike ListaMotivoNegacion, so any code that iterates it must check for
        /// null first.
        /// </summary>
        public List<PrestacionObs_MPE> ObservacionEmpleadoLista { get; set; }
        public PensionSustitucion_MPE PensionSustitucion { get; set; }
        public decimal? CodCertificado { get; set; }
        /// <summary>
        /// Starts as true, the only boolean in this class with a true default; every other flag
        /// starts false.
        /// </summary>
        public bool ActivoFechaFallecimiento { get; set; } = true;
        public decimal TotalSemanasCotizadas { get; set; }
        public decimal? DiasCotizado { get; set; }
        /// <summary>
        /// EsAprovacionFinal is a string, separate from the boolean
        /// ValidacionesOT.EsAprobacionFinal, and is not derived from CodEstadoPrestacion here.
        /// </summary>
        public string EsAprovacionFinal { get; set; }

        /// <summary>
        /// The SXM-suffixed fields form their own group and are filled independently of NumRadicado
        /// and FechaRadicado.
        /// </summary>
        public string NumRadicadoSXM { get; set; }
        public DateTime? FechaRadicadoSXM { get; set; }
        public bool ReclamacionAnterior { get; set; }
        public decimal? CodPrestacionSXM { get; set; }

        public decimal CodMotivoNegacion { get; set; }

        /// <summary>
        /// Respuesta and Prestacion have no initializer and stay null until assigned.
        /// </summary>
        public PresOTRespuesta_MPE Respuesta { get; set; }
        public Prestacion_M Prestacion { get; set; }
        /// <summary>
        /// Created empty so it can be enumerated before any items are added.
        /// </summary>
        public List<SelectListItem> ListaMotivoNegacion { get; set; } = new List<SelectListItem>();
        public DatosEmpleadoOT DatosEmpleado { get; set; } = new DatosEmpleadoOT();
        public PensionOT Pension { get; set; } = new PensionOT();
        public FalloOT Fallo { get; set; } = new FalloOT();
        /// <summary>
        /// Built eagerly with the arguments 0 and 0, so it is not null on a new instance.
        /// </summary>
        public PrestacionOTCtrl_MPE CtrlOT { get; set; } = new PrestacionOTCtrl_MPE(0, 0);
        public bool TieneEmbargos { get; set; } = false;
        public PrestacionCes Cesantias { get; set; } = new PrestacionCes();
        public PrestacionAux Auxilios { get; set; } = new PrestacionAux();

        /// <summary>
        /// Separate from EsApoderado above; neither flag is derived from the other here.
        /// </summary>
        public bool NecesitaApoderado { get; set; } = false;
        public DateTime? FechaPagoSXM { get; set; }
        public decimal? ValorPagoSXM { get; set; }
        /// <summary>
        /// ValidarDocConyugue and ValidarDocManual are strings with no default, so they start as
        /// null.
        /// </summary>
        public string ValidarDocConyugue { get; set; }
        public string ValidarDocManual { get; set; }
    }
}
