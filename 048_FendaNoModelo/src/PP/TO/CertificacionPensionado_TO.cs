/*
 * Data-transfer shapes that screens and queries fill and read: view models bundle an employee's
 * labor history, salary history, escalafón data and search results, while upper-case row types
 * mirror table columns one for one. The view models nest the row and item types. Several
 * initialize child objects and lists so callers can add to them without null checks, while the
 * rest stay null until assigned. Behavior is limited to computed read-only properties: Spanish
 * month names from a number, a culture-formatted amount, and two user names split out of one
 * pipe-joined string.
 */
using System;
using System.Collections.Generic;
using FendaNo.Modelo.PE;

namespace FendaNo.Modelo.PP.TO
{
    /// <summary>
    /// Summary of one request; the nullable dates and CodEstadoCertificacion stay null until a
    /// value is assigned, so readers must check HasValue before use.
    /// </summary>
    public class InformacionGeneral_TO
    {
        public string MotivoCertificacion { get; set; }
        public DateTime? Fecha { get; set; }
        public string EstadoCertificacion { get; set; }
        public DateTime? FechaRespuesta { get; set; }
        public decimal? CodEstadoCertificacion { get; set; }
        public string CodigoRadicacion { get; set; }
        public string RadicadoPorOficio { get; set; }
    }

    /// <summary>
    /// Link row pairing a motive code with a process code; both are non-nullable, so an unassigned
    /// instance carries 0 for each.
    /// </summary>
    public class ProcesoCertxMotivoCert_MPP_TO
    {
        public decimal CODMOTIVOCERTIFICACION { get; set; }
        public decimal CODPROCESOCERT { get; set; }
    }

    /// <summary>
    /// One step definition; ORDEN is a decimal, so steps are put in order by sorting on it
    /// numerically. CODRESPONSABLECERT matches ResponsableCert_MPP_TO.CODRESPONSABLECERT.
    /// </summary>
    public class ProcesoPasoCert_MPP_TO
    {
        public decimal CODPROCESOPASOCERT { get; set; }
        public string PROCESOPASOCERT { get; set; }
        public string DESCRIPCION { get; set; }
        public decimal CODRESPONSABLECERT { get; set; }
        public decimal CODTIPOPASOCERT { get; set; }
        public decimal ORDEN { get; set; }
    }

    /// <summary>
    /// Lookup row giving the text for a CODRESPONSABLECERT code.
    /// </summary>
    public class ResponsableCert_MPP_TO
    {
        public decimal CODRESPONSABLECERT { get; set; }
        public string RESPONSABLECERT { get; set; }
    }

    /// <summary>
    /// Flattened row with each code next to its display text, e.g. CODREGIMENPENSION beside
    /// REGIMENPENSION. The regime codes and CODCARGONIVEL are nullable while CODCIUDAD is not, so
    /// an unset city reads 0 rather than null; CODCARGOEMPRESA and CODDEPENDENCIA are string codes.
    /// </summary>
    public class SituacionLaboral_MPP_TO
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal? CODREGIMENCESANTIA { get; set; }
        public decimal? CODREGIMENPENSION { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public decimal? CODCARGONIVEL { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public decimal CODCIUDAD { get; set; }
        public string REGIMENCESANTIA { get; set; }
        public string REGIMENPENSION { get; set; }
        public string CARGOEMPRESA { get; set; }
        public string CARGONIVEL { get; set; }
        public string DEPENDENCIA { get; set; }
        public string CIUDAD { get; set; }
        public string DEPARTAMENTO { get; set; }
    }

    /// <summary>
    /// ESOBLIGATORIO is held as a string, not a bool, so callers compare its text value.
    /// </summary>
    public class TDocumentoXCertificacion_MPP_TO
    {
        public decimal CODTDOCUMENTOXCERT { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public string ESOBLIGATORIO { get; set; }
    }

    /// <summary>
    /// EDADMAXIMA is null when no value is stored for that CODTIPOPRESTACION.
    /// </summary>
    public class TipoPrestacion_MPP_TO
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public string TIPOPRESTACION { get; set; }
        public decimal? EDADMAXIMA { get; set; }
    }

    /// <summary>
    /// Screen model gathering employee, situation, escalafón, labor and salary data for one
    /// certification. Empleado, SituacionLaboral, InformacionEscalafon and HistoriaLabConsolidada
    /// start as new empty instances; HistoriaSalConsolidadaViewModel, SituacionesAdministrativas
    /// and CetilHistorias start null and must be assigned before use.
    /// </summary>
    public class ValidacionInformacionViewModel_TO
    {
        public decimal CodProcesoCertificacion { get; set; }
        public decimal CodCertificacion { get; set; }
        public decimal CodEstadoCertificacion { get; set; }
        public string Observaciones { get; set; }
        public string ObsSolicitante { get; set; }
        /// <summary>
        /// This model uses CertificacionEmpleado_MPP and SituacionLaboral_VPP, while
        /// EditarViewModel_TO uses the _TO types, so moving data between the two view models needs
        /// a mapping step.
        /// </summary>
        public CertificacionEmpleado_MPP Empleado { get; set; } = new CertificacionEmpleado_MPP();
        public decimal CodEmpleado { get; set; }
        public bool Respuesta { get; set; }
        public SituacionLaboral_VPP SituacionLaboral { get; set; } = new SituacionLaboral_VPP();
        public InformacionEscalafon_TO InformacionEscalafon { get; set; } = new InformacionEscalafon_TO();
        public List<HistoriaLabConsolidada_TO> HistoriaLabConsolidada { get; set; } = new List<HistoriaLabConsolidada_TO>();
        public HistoriaSalConsolidadaViewModel_TO HistoriaSalConsolidadaViewModel { get; set; }
        public string MensajeAprobacion { get; set; }
        /// <summary>
        /// Non-nullable, so it reads DateTime.MinValue until assigned.
        /// </summary>
        public DateTime FechaFin { get; set; }
        public List<HistoriaLabConsolidada_TO> SituacionesAdministrativas { get; set; }
        public bool EsConsulta { get; set; }
        public string TextoAutorizaNotificacion { get; set; }
        public bool AutorizaNotificacion { get; set; }
        public bool HabilitarDescargaReporte { get; set; }
        public bool Descargar { get; set; }
        public string Archivo { get; set; }
        public CetilHistorias_M_TO CetilHistorias { get; set; }
        /// <summary>
        /// A public field, not an auto-property like its siblings; it has no accessors and defaults
        /// to false.
        /// </summary>
        public bool TieneDocumentoSoporte;
    }

    /// <summary>
    /// Labor history row whose dates are all held as strings, so they compare and sort as text;
    /// parse them before any date arithmetic. Basico is required while Basicoencargo and the act
    /// codes are nullable.
    /// </summary>
    public class HistoriaLabConsolidada_TO
    {
        public decimal CodHistoriaLaboral { get; set; }
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal NumVinculacion { get; set; }
        public decimal VinculacionDet { get; set; }
        public string EsNovedadVinculacion { get; set; }
        public decimal CodEstadoHistoriaLab { get; set; }
        public string Estado { get; set; }
        public decimal CodNovedad { get; set; }
        public string Novedad { get; set; }
        public string FechaIni { get; set; }
        public string FechaFin { get; set; }
        public decimal Basico { get; set; }
        public decimal? Basicoencargo { get; set; }
        public decimal? CodActoAdministrativo { get; set; }
        public string ActoAdministrativo { get; set; }
        public string NumeroActoAdministrativo { get; set; }
        public string FechaActoAdministrativo { get; set; }
        public decimal? PosesionCodActoadministrativo { get; set; }
        public string PosesionNumero { get; set; }
        public string PosesionFecha { get; set; }
        public string FechaCreacion { get; set; }
        public string UsuarioCreacion { get; set; }
        public string CodConexionCreacion { get; set; }
        public string FechaModificacion { get; set; }
        public string UsuarioModificacion { get; set; }
        public string CodConexionModificacion { get; set; }
        /// <summary>
        /// The sol and res pairs each hold a motive code and an observation; both codes may be
        /// null.
        /// </summary>
        public decimal? CodMotivoHistoriasol { get; set; }
        public string ObservacionSol { get; set; }
        public decimal? CodMotivoHistoriares { get; set; }
        public string Observacionres { get; set; }
        public string EstadoTiempo { get; set; }
    }
    /// <summary>
    /// Dated counterpart of HistoriaLabConsolidada_TO: the act, possession and range dates are
    /// typed DateTime? here, so a missing date is null rather than an empty string.
    /// </summary>
    public class HistoriaLaboral_TO
    {
        public decimal CodHistoriaLaboral { get; set; }
        public decimal CodCertificacion { get; set; }
        public decimal CodEntidad { get; set; }
        public string Novedad { get; set; }
        public string ActoAdministrativo { get; set; }
        public string NumeroActoAdministrativo { get; set; }
        public DateTime? FechaActoAdministrativo { get; set; }
        public DateTime? PosesionFecha { get; set; }
        public DateTime? FechaIni { get; set; }
        public DateTime? FechaFin { get; set; }
        public string Entidad { get; set; }
    }

    /// <summary>
    /// Both dates are nullable, so a missing value is null rather than DateTime.MinValue.
    /// </summary>
    public class InformacionEscalafon_TO
    {
        public string Grado { get; set; }
        public DateTime? FechaEfectosFiscales { get; set; }
        public string NumeroActoAdministrativo { get; set; }
        public DateTime? FechaActoAdministrativo { get; set; }
    }

    /// <summary>
    /// Salary block for one entity and date range; FechaIni and FechaFin are non-nullable, and
    /// Conceptos starts null, so callers create the list before adding concepts.
    /// </summary>
    public class HistoriaSalarial_TO
    {
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
        public string Cargo { get; set; }
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }
        public List<HistoriaSalarialConcepto_TO> Conceptos { get; set; }
    }
    /// <summary>
    /// One concept line inside HistoriaSalarial_TO.Conceptos.
    /// </summary>
    public class HistoriaSalarialConcepto_TO
    {
        public string CodConcepto { get; set; }
        public string Concepto { get; set; }
        public decimal Valor { get; set; }
    }
    /// <summary>
    /// One salary value for an entity, Periodo and Mes, with two display helpers computed from the
    /// stored fields on each read.
    /// </summary>
    public class HistoriaSalConsolidada_TO
    {
        public decimal CodHistoriaSalarial { get; set; }
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
        public int Periodo { get; set; }
        public int Mes { get; set; }
        public string CodConcepto { get; set; }
        public string Concepto { get; set; }
        public decimal Valor { get; set; }
        /// <summary>
        /// Formats Valor with the "N" numeric format of the current culture, which groups thousands
        /// and shows two decimals by default; e.g. 1234567.5 gives "1,234,567.50" under en-US and
        /// different separators under other cultures.
        /// </summary>
        public string ValorTexto => Valor.ToString("N");
        public DateTime? FechaFin { get; set; }
        public DateTime? FechaIni { get; set; }
        public string TipoConcepto { get; set; }
        public string Tipo { get; set; }
        public string Estado { get; set; }
        public decimal CodEstadoHistoriaSal { get; set; }
        /// <summary>
        /// Maps Mes 1 to 12 to Spanish month names; any other value, such as 0 or 13, returns "Mes
        /// Desconocido" instead of throwing. Mes_M_TO repeats the same mapping, so a change here
        /// must be made in both.
        /// </summary>
        public string MesLetras
        {
            get
            {
                switch (Mes)
                {
                    case 1: return "Enero";
                    case 2: return "Febrero";
                    case 3: return "Marzo";
                    case 4: return "Abril";
                    case 5: return "Mayo";
                    case 6: return "Junio";
                    case 7: return "Julio";
                    case 8: return "Agosto";
                    case 9: return "Septiembre";
                    case 10: return "Octubre";
                    case 11: return "Noviembre";
                    case 12: return "Diciembre";
                    default: return "Mes Desconocido";
                }
            }
        }
    }

    /// <summary>
    /// Labor history list for a screen; the list starts empty, EsRespuesta and PuedeGestionar start
    /// false and CodEntidadActual starts 0.
    /// </summary>
    public class HistoriaLabConsolidadaViewModel_TO
    {
        public List<HistoriaLabConsolidada_TO> HistoriaLaboralLista { get; set; } = new List<HistoriaLabConsolidada_TO>();
        public bool EsRespuesta { get; set; } = false;
        public bool PuedeGestionar { get; set; }
        public decimal CodEntidadActual { get;set; }
    }

    /// <summary>
    /// HistoriaSalarialLista and PeriodoLista start empty, while LiqVinculacionDetLista is an
    /// untyped List&lt;object&gt; that stays null until assigned, so readers must cast its items.
    /// </summary>
    public class HistoriaSalConsolidadaViewModel_TO
    {
        public List<HistoriaSalConsolidada_TO> HistoriaSalarialLista { get; set; } = new List<HistoriaSalConsolidada_TO>();
        /// <summary>
        /// Each PeriodoMes_M_TO groups Mes_M_TO entries under one Periodo; its Meses list is not
        /// initialized, so every period needs its own list before months are added.
        /// </summary>
        public List<PeriodoMes_M_TO> PeriodoLista { get; set; } = new List<PeriodoMes_M_TO>();
        public List<object> LiqVinculacionDetLista { get; set; }
        public bool EsRespuesta { get; set; } = false;
        public bool PuedeGestionar { get; set; }
        public decimal CodEntidadActual { get; set; }
    }

    /// <summary>
    /// Search criteria plus results: the nullable codes and dates are null when a criterion is not
    /// set, and FiltroLista starts empty to receive the matches.
    /// </summary>
    public class FiltroViewModel_TO
    {
        public List<FiltroItem_TO> FiltroLista { get; set; } = new List<FiltroItem_TO>();
        public decimal? CodSolicitante { get; set; }
        public decimal? CodEmpleado { get; set; }
        public decimal? CodCertificacion { get; set; }
        public decimal? CodEstadoSolicitud { get; set; }
        public DateTime? FechaIniSolicitud { get; set; }
        public DateTime? FechaFinSolicitud { get; set; }
        public string TipoConsulta { get; set; }

    }
    /// <summary>
    /// One search result row; OrdenEstado and OrdenTramite are nullable decimals, so sorting on
    /// them has to decide where nulls go.
    /// </summary>
    public class FiltroItem_TO
    {
        public decimal CodCertificacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal CodMotivoCertificaicion { get; set; }
        public string Empleado { get; set; }
        public string MotivoCertificacion { get; set; }
        public string Observaciones { get; set; }
        public DateTime? FechaSolicitud { get; set; }
        public DateTime? FechaVencida { get; set; }
        public DateTime? FechaRespuesta { get; set; }
        public string Estado { get; set; }
        public string EstadoInterno { get; set; }
        public string RadicadoPor { get; set; }
        public string Terminos { get; set; }
        public decimal CodEstadoCertificacion { get; set; }
        public decimal? OrdenEstado { get; set; }
        public decimal? OrdenTramite { get; set; }
        /// <summary>
        /// Holds two user names joined by '|': UsuarioCertificadoLab reads the part before the
        /// first '|' and UsuarioCertificadoSal the part after it.
        /// </summary>
        public string UsuariosCertificado { get; set; }
        /// <summary>
        /// Splits on '|' and takes index 0, e.g. "ana|luis" gives "ana"; a null UsuariosCertificado
        /// yields an empty string through ?. and ??. Each read splits the string again.
        /// </summary>
        public string UsuarioCertificadoLab => UsuariosCertificado?.Split('|')[0] ?? string.Empty;
        /// <summary>
        /// Takes index 1 of the same split, so "ana|luis" gives "luis" and "ana|luis|x" still gives
        /// "luis"; a null value yields an empty string. A non-null value needs at least one '|' for
        /// index 1 to exist.
        /// </summary>
        public string UsuarioCertificadoSal => UsuariosCertificado?.Split('|')[1] ?? string.Empty;
        public string NumeroRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
    }

    /// <summary>
    /// Assignment search model: filter criteria, matched rows in FiltroLista (starting empty), and
    /// separate Lab and Sal certifier codes and user names; EsMultipleAsignacion defaults to false.
    /// </summary>
    public class FiltroRepartoViewModel_TO
    {
        public List<FiltroRepartoItem_TO> FiltroLista { get; set; } = new List<FiltroRepartoItem_TO>();
        public decimal? CodSolicitante { get; set; }
        public decimal? CodEmpleado { get; set; }
        public string Certificador { get; set; }
        public decimal? CodCertificadorLab { get; set; }
        public decimal? CodCertificadorSal { get; set; }
        public decimal? CodCertificacion { get; set; }
        public decimal? CodEstadoSolicitud { get; set; }
        public string UsuarioCertLaboral { get; set; }
        public string UsuarioCertSalarial { get; set; }
        public bool EsMultipleAsignacion { get; set; }
    }
    /// <summary>
    /// Reduced result row for the assignment search; its two user properties split
    /// UsuariosCertificado exactly as FiltroItem_TO does, with the same '|' rule.
    /// </summary>
    public class FiltroRepartoItem_TO
    {
        public decimal CodCertificacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public DateTime? FechaSolicitud { get; set; }
        public string Estado { get; set; }
        public decimal CodEstadoCertificacion { get; set; }
        public string UsuariosCertificado { get; set; }
        public string UsuarioCertificadoLab => UsuariosCertificado?.Split('|')[0] ?? string.Empty;
        public string UsuarioCertificadoSal => UsuariosCertificado?.Split('|')[1] ?? string.Empty;
    }

    /// <summary>
    /// Editing screen model; Empleado, SituacionLaboral, InformacionEscalafon and both history view
    /// models start as new instances, so their nested lists are ready to fill, while
    /// SituacionesAdministrativas and CertificacionAsignacion start null.
    /// </summary>
    public class EditarViewModel_TO
    {
        public decimal CodProcesoCertificacion { get; set; }
        public decimal CodCertificacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public CertificacionEmpleado_MPP_TO Empleado { get; set; } = new CertificacionEmpleado_MPP_TO();
        public SituacionLaboral_MPP_TO SituacionLaboral { get; set; } = new SituacionLaboral_MPP_TO();
        public InformacionEscalafon_TO InformacionEscalafon { get; set; } = new InformacionEscalafon_TO();
        public HistoriaLabConsolidadaViewModel_TO HistoriaLabConsolidadaViewModel { get; set; } = new HistoriaLabConsolidadaViewModel_TO();
        public HistoriaSalConsolidadaViewModel_TO HistoriaSalConsolidadaViewModel { get; set; } = new HistoriaSalConsolidadaViewModel_TO();
        public bool Respuesta { get; set; }
        public string MensajeAprobacion { get; set; }
        /// <summary>
        /// Non-nullable, so it reads DateTime.MinValue until assigned.
        /// </summary>
        public DateTime FechaFin { get; set; }
        public List<HistoriaLabConsolidada_TO> SituacionesAdministrativas { get; set; }
        public bool ValidarUsuario { get; set; }
        public CertificacionAsignacion_MPP_TO CertificacionAsignacion { get; set; }
        public bool Editar { get; set; }
        public string Usuario { get; set; }
        public bool TieneDocumentoSoporte { get; set; }
        public bool EsOrdenValido { get; set; }
        public decimal CodEstadoInterno { get; set; }
        public bool EsConsulta { get; set; }
        public string Observaciones { get; set; }
        public string ObsSolicitante { get; set; }
        public bool TieneNovedadesLabExternas { get; set; }
        public bool TieneNovedadesSalExternas { get; set; }
        /// <summary>
        /// A string, unlike the bool flags around it, so it is tested by its text.
        /// </summary>
        public string MuestraPosecionAfiliacion { get; set; }
        /// <summary>
        /// The count and its Habilitado flag are separate members, so reading the count alone does
        /// not show whether it applies.
        /// </summary>
        public decimal CantidadPeriodosValidar { get; set; }
        public bool CantidadPeriodosValidarHabilitado { get; set; }
        public bool HistoriaSalarialActiva { get; set; }
    }
    /// <summary>
    /// EsObligatorio and EsValido are strings while Existe is a decimal, so each is tested by its
    /// own value rather than as a bool.
    /// </summary>
    public class CertificacionDocumento_TO
    {
        public decimal CodCertificacion { get; set; }
        public decimal CodTipoDocumentoPre { get; set; }
        public string TipoDocumentoPre { get; set; }
        public string EsObligatorio { get; set; }
        public string NombreOriginal { get; set; }
        public string Ruta { get; set; }
        public string EsValido { get; set; }
        public decimal Existe { get; set; }
        public string Observaciones { get; set; }
    }
    public class PeriodoMes_M_TO
    {
        public int Periodo { get; set; }
        public List<Mes_M_TO> Meses { get; set; }
    }
    /// <summary>
    /// Month entry inside PeriodoMes_M_TO.Meses with the entity and date range for that month;
    /// FechaIni and FechaFin are non-nullable, and MesLetras gives "Mes Desconocido" outside 1 to
    /// 12.
    /// </summary>
    public class Mes_M_TO
    {
        public int Mes { get; set; }
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }
        public string MesLetras
        {
            get
            {
                switch (Mes)
                {
                    case 1: return "Enero";
                    case 2: return "Febrero";
                    case 3: return "Marzo";
                    case 4: return "Abril";
                    case 5: return "Mayo";
                    case 6: return "Junio";
                    case 7: return "Julio";
                    case 8: return "Agosto";
                    case 9: return "Septiembre";
                    case 10: return "Octubre";
                    case 11: return "Noviembre";
                    case 12: return "Diciembre";
                    default: return "Mes Desconocido";
                }
            }
        }
    }

    /// <summary>
    /// Column-for-column row shape: non-nullable decimals and DateTimes read 0 or DateTime.MinValue
    /// when never set, while the nullable ones stay null, so null checks apply only to the ?
    /// members.
    /// </summary>
    public class VinculacionDet_MPP_TO
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public DateTime? FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public decimal CODESQUEMA { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public decimal CODNIVELCONTRATACION { get; set; }
        public decimal CODFRECUENCIA { get; set; }
        public decimal CODDEDICACIONLABORAL { get; set; }
        public string CODCENTROCOSTO { get; set; }
        public decimal BASICO { get; set; }
        public decimal CODTURNO { get; set; }
        public decimal CODSITUACIONLABORAL { get; set; }
        public string CODENCARGO { get; set; }
        public decimal? BASICOENCARGO { get; set; }
        public decimal CODGRUPORIESGO { get; set; }
        public decimal? CODSUCURSAL { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public string MANEJAPUNTOS { get; set; }
        public decimal CODVINCULACIONNOVEDAD { get; set; }
        public decimal CODAREA { get; set; }
        public decimal CODCIUDADUBICACIONLABORAL { get; set; }
        public decimal TIPOREG { get; set; }
        public decimal? REFNUMVINCULACION { get; set; }
        public decimal REALVINCULACIONDET { get; set; }
        public decimal? REFVINCULACIONDET { get; set; }
        public decimal? CODAREAEDUCATIVA { get; set; }
        public decimal? CODNIVELEDUCACION { get; set; }
        public decimal? CODNIVELDICTA { get; set; }
        public decimal CODVINCULACIONTIPO { get; set; }
        public string OBS { get; set; }
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }
        public string NUMEROACTOADMINISTRATIVO { get; set; }
        public DateTime FECHACREACION { get; set; }
        public string USUARIO { get; set; }
        public decimal HORASTRAB { get; set; }
        public decimal? CODAREAEDUCATIVATECNICA { get; set; }
        public decimal? ORIGEN { get; set; }
        public decimal? DETORIGEN { get; set; }
        public decimal? DETORIGEN2 { get; set; }
        public string GRADO { get; set; }
        public string GRADOENCARGO { get; set; }
        public DateTime? FECHAINILIQ { get; set; }
        public DateTime? FECHAFINLIQ { get; set; }
        public DateTime? FECHALIQRETROACTIVO { get; set; }
        public string OTRAAREAEDUCATIVATECNICA { get; set; }
        public string CODDEPENDENCIAENCARGO { get; set; }
        public string CODCENTROCOSTOENCARGO { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
        public DateTime? FECHAMONITOREO { get; set; }
        public decimal? CODOCURRENCIA { get; set; }
        public decimal? CODOCURRENCIAREF { get; set; }
        public decimal? PORCENTAJE { get; set; }
    }

    /// <summary>
    /// Reduced read shape carrying act and novedad text next to their codes; here
    /// CODACTOADMINISTRATIVO is non-nullable, unlike in VinculacionDet_MPP_TO, so copying from that
    /// type needs a value for the null case.
    /// </summary>
    public class VinculacionDet_VIPP_TO
    {
        public string VINCULACIONNOVEDAD { get; set; }
        public string ACTOADMINISTRATIVO { get; set; }
        public string NUMEROACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public decimal BASICO { get; set; }
        public decimal? BASICOENCARGO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal? CODVINCULACIONNOVEDAD { get; set; }
        public decimal CODACTOADMINISTRATIVO { get; set; }
        public decimal TIPOREG { get; set; }
        public decimal CODESQUEMA { get; set; }
    }

    /// <summary>
    /// Row shape keyed by CODEMPLEADO and NUMVINCULACION, the same pair VinculacionDet_MPP_TO rows
    /// carry.
    /// </summary>
    public class Vinculacion_MPP_TO
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public DateTime FECHAINGRESONOMINA { get; set; }
        public DateTime FECHAINGRESOEMPRESA { get; set; }
        public decimal CODVINCULACIONCATEGORIA { get; set; }
        public decimal CODVINCULACIONESTADO { get; set; }
        public decimal CODVACACIONESMETODO { get; set; }
        public decimal CODCALENDARIO { get; set; }
        public decimal? NOMBRAMIENTOCODACTOADMIN { get; set; }
        public DateTime? NOMBRAMIENTOFECHA { get; set; }
        public string NOMBRAMIENTONUMERO { get; set; }
        public decimal? POSESIONCODACTOADMINISTRATIVO { get; set; }
        public DateTime? POSESIONFECHA { get; set; }
        public string POSESIONNUMERO { get; set; }
        /// <summary>
        /// A char, not a string: an unset value is '\0'. RETIROCONFIRMADO below is char? and can be
        /// null, while RETIRODESLIGAR cannot.
        /// </summary>
        public char CONTINUIDAD { get; set; }
        public string CONTINUIDADEMPRESA { get; set; }
        public DateTime? CONTINUIDADFECHA { get; set; }
        public DateTime? RETIROFECHA { get; set; }
        public DateTime? RETIROFECHALIQ { get; set; }
        public decimal? RETIROCODACTOADMINISTRATIVO { get; set; }
        public DateTime? RETIROFECHAACTOADMINISTRATIVO { get; set; }
        public string RETIRONUMEROACTOADMINISTRATIVO { get; set; }
        public decimal? CODCAUSARETIRO { get; set; }
        public DateTime FECHACREACION { get; set; }
        public string USUARIO { get; set; }
        public decimal? DETORIGEN { get; set; }
        public decimal? DETORIGEN2 { get; set; }
        public decimal? ORIGEN { get; set; }
        public char? RETIROCONFIRMADO { get; set; }
        public decimal? CODCONTINUIDADMOTIVO { get; set; }
        public decimal? CODEMPRESACONTINUIDAD { get; set; }
        public decimal? CODEMPRESATRASLADO { get; set; }
        public char RETIRODESLIGAR { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
        public DateTime? FECHAMONITOREO { get; set; }
    }
}
