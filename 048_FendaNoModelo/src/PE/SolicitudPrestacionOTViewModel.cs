/*
 * Defines the data shapes for a prestación request and its supporting records.
 * SolicitudPrestacionOTViewModel is the aggregate: it nests the employee, documents, settlement
 * lines, acts, beneficiaries and the pension or prestación details defined below. A few of its
 * members are created by initializers, while the rest stay null or default until filled. The
 * uppercase *_VPE and *_MPE classes carry flat record fields, often as a value paired with a
 * REF-suffixed twin. None of these classes computes or validates values, so keeping related fields
 * consistent is up to the code that fills them.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Non-nullable Cod* members default to 0, so an unset code looks the same as a real code 0;
    /// only the nullable Cod* members can show "not set".
    /// </summary>
    public class SolicitudPrestacionOTViewModel
    {
        public decimal CodProcesoPrestacion { get; set; }
        public decimal CodPrestacion { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public decimal CodTipoPrestacionPadre { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }
        public string Tipo { get; set; }
        /// <summary>
        /// FechaSolicitud is held as text here, unlike the nullable DateTime FECHASOLICITUD in
        /// PrestacionOT_VPE, so copying between the two needs an explicit format or parse.
        /// </summary>
        public string FechaSolicitud { get; set; }
        public bool EsEditar { get; set; }
        public bool EsOrdenValido { get; set; }
        /// <summary>
        /// CertificaInformacion/CertificaTexto and AutorizaNotificacion/AutorizaTexto each pair a
        /// flag with a text, and each part is set independently.
        /// </summary>
        public bool CertificaInformacion { get; set; }
        public string CertificaTexto { get; set; }
        public bool AutorizaNotificacion { get; set; }
        public string AutorizaTexto { get; set; }
        public string EmailAlterno { get; set; }
        public decimal? CodCertificado { get; set; }
        public decimal TotalSemanasCotizadas { get; set; }
        /// <summary>
        /// ActivoFechaDeceso defaults to false, while ActivoFechaFallecimiento further down
        /// defaults to true; they are separate properties and nothing keeps them in step.
        /// </summary>
        public bool ActivoFechaDeceso { get; set; }
        public bool TieneHijoConDiscapacidad { get; set; }
        /// <summary>
        /// FechaUltimoIngreso is non-nullable, so an unset value reads DateTime.MinValue rather
        /// than null; check for that before comparing or displaying it.
        /// </summary>
        public DateTime FechaUltimoIngreso { get; set; }
        public decimal? PorcentajeCapacidadLaboral { get; set; }
        /// <summary>
        /// The PensionOtraEntidad flag is a plain bool while CodFondoOtraPension and
        /// FechaOtraPension are nullable, so a true flag with null details can be represented.
        /// </summary>
        public bool PensionOtraEntidad { get; set; }
        public bool EsUsuarioExt { get; set; }
        public decimal? CodFondoOtraPension { get; set; }
        public DateTime? FechaOtraPension { get; set; }
        public string MotivoSolicitud { get; set; }
        /// <summary>
        /// HistoriaFondoPrivado is null until assigned, like every list in this class except
        /// ListaEmbargos.
        /// </summary>
        public List<HistoriaFondoPrivado_M> HistoriaFondoPrivado { get; set; }

        /// <summary>
        /// Empleado is created by its initializer, as are DireccionM, RepresentanteLegal and
        /// DatosEscenario, so their nested fields can be written directly; the other object members
        /// start null.
        /// </summary>
        public EmpleadoOT Empleado { get; set; } = new EmpleadoOT();

        public List<PrestacionDocumentoOT> Documentos { get; set; }
        public TiemposDeServicioViewModel TiempoServicio { get; set; }
        /// <summary>
        /// Liquidacion and LiquidacionRef share the LiquidacionOTViewModel type but are two
        /// independent lists, and filling one does not fill the other.
        /// </summary>
        public List<LiquidacionOTViewModel> Liquidacion { get; set; }
        public List<LiquidacionOTViewModel> LiquidacionRef { get; set; }
        public List<LogProcesoOT_MPE> LogProceso { get; set; }
        public List<PrestacionOTBeneficiario_L> PrestacionBeneficiario { get;set;}     
        public Direccion_M DireccionM { get; set; } = new Direccion_M();        
        public HistoriaPensionSalarialListas HistoriaPensionSalarialListas { get; set; }
        public List<PresOTActo_M> OTActoLista { get; set; }
        public decimal CodEntidad { get; set; }
        /// <summary>
        /// EsFallo is a plain flag, and PrestacionOTFallo is a separate object that starts null, so
        /// code that reads the object should check it for null rather than trust the flag alone.
        /// </summary>
        public bool EsFallo { get; set; }
        public List<PrestacionFactorManualItem_M> FactorManualLista { get; set; }
        /// <summary>
        /// EsSancionMora and PrestacionOTSancionMora follow the same pattern: a bool flag beside an
        /// object that starts null.
        /// </summary>
        public bool EsSancionMora { get; set; }
        public PrestacionOTSancionMora_M PrestacionOTSancionMora { get; set; }
        public PreOtroDocumento_M PreOtroDocumento { get; set; }
        public CuotasPartesDet CuotasPartes { get; set; }
        public PrestacionOTRepresenta_MPE RepresentanteLegal { get; set; } = new PrestacionOTRepresenta_MPE();
        public PrestacionOTFallo_M PrestacionOTFallo { get; set; }
        /// <summary>
        /// Pension and Prestacion are two detail blocks that both carry the radicado, acto and
        /// notification fields; both start null.
        /// </summary>
        public SolicitudPension_M Pension { get; set; }
        public SolicitudPrestacion_M Prestacion { get; set; }
        public string UsuarioAsignado { get; set; }
        /// <summary>
        /// CodTipoCesantia through RegimenParcial each pair a nullable code with a display string,
        /// and setting one does not set the other.
        /// </summary>
        public decimal? CodTipoCesantia { get; set; }
        public string TipoCesantia { get; set; }
        public decimal? CodMotivoCesantia { get; set; }
        public string MotivoCesantia { get; set; }
        public decimal? CodMotivoCambioRegimen { get; set; }
        public string MotivoCambioRegimen { get; set; }
        public decimal? CodRegimenParcial { get; set; }
        public string RegimenParcial { get; set; }
        /// <summary>
        /// RegimenParcialFechaDesde and RegimenParcialFechaHasta are both nullable and unchecked,
        /// so a range with only one end, or with Desde after Hasta, can be represented.
        /// </summary>
        public DateTime? RegimenParcialFechaDesde { get; set; }
        public DateTime? RegimenParcialFechaHasta { get; set; }
        public decimal? CodMotivo { get; set; }
        public string Motivo { get; set; }
        public string Descripcion { get; set; }
        /// <summary>
        /// ActivoFechaFallecimiento is the only bool in this class with a true default.
        /// </summary>
        public bool ActivoFechaFallecimiento { get; set; } = true;
        public List<FactorManualRef_M> FactorManualRefLista { get; set; }
        public PensionSustitucion_MPE PensionSustitucion { get; set; }
        /// <summary>
        /// EsPension, EsAuxilio and EsCesantia are independent flags that all default to false;
        /// nothing stops several of them, or none, from being true.
        /// </summary>
        public bool EsPension { get; set; }
        public bool EsAuxilio { get; set; }
        public bool EsCesantia { get; set; }
        public Prestacion_M PrestacionM { get; set; }
        public ProcesoLiqSXM_M ProcesoLiquidacion { get;set;}
        public EscenarioSXM DatosEscenario { get; set; } = new EscenarioSXM();
        /// <summary>
        /// TieneEmbargos is not derived from ListaEmbargos, so the flag can be true with an empty
        /// list, or false with entries, unless the filler keeps them aligned.
        /// </summary>
        public bool TieneEmbargos { get; set; } = false;
        /// <summary>
        /// ListaEmbargos starts as an empty list, so callers can add to it or count it without a
        /// null check.
        /// </summary>
        public List<InformacionEmbargosSXM> ListaEmbargos { get; set; } = new List<InformacionEmbargosSXM>();
        public List<LiquidacionSXMViewModel> LiquidacionSXM { get;set;}
        public string ObservacionEmbargo { get; set; }
    }
    /// <summary>
    /// Holds the pension-side details: invalidity and death flags with their dates and percentage,
    /// some with a Ref-suffixed twin, plus the radicado, acto and notification fields also found in
    /// SolicitudPrestacion_M.
    /// </summary>
    public class SolicitudPension_M
    {
        /// <summary>
        /// EsInvalidez and EsFallecimiento are separate bools; the nullable dates after them may be
        /// null whatever the flags hold.
        /// </summary>
        public bool EsInvalidez { get; set; }
        public bool EsFallecimiento { get; set; }
        public DateTime? FechaEstructuracion { get; set; }
        public DateTime? FechaDictamen { get; set; }
        public DateTime? FechaFallecimiento { get; set; }
        public decimal? PorcentajeCapacidadLaboral { get; set; }
        public decimal? PorcentajeCapacidadLaboralRef { get; set; }
        public DateTime? FechaDictamenRef { get; set; }
        public DateTime? FechaEstructuracionRef { get; set; }
        /// <summary>
        /// RadicacionesPrevias is one string, not a list.
        /// </summary>
        public string RadicacionesPrevias { get; set; }
        public string NumRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public string NumActo { get; set; }
        public DateTime? FechaActo { get; set; }
        public DateTime? FechaNotificacion { get; set; }
    }
    /// <summary>
    /// Holds the prestación-side details: the same radicado, acto and notification fields as
    /// SolicitudPension_M, plus a payment value, a payment date and a nullable IdentificadorRef.
    /// </summary>
    public class SolicitudPrestacion_M
    {
        public string RadicacionesPrevias { get; set; }
        public string NumRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public string NumActo { get; set; }
        public DateTime? FechaActo { get; set; }
        public DateTime? FechaNotificacion { get; set; }
        public string PensionReconocida { get; set; }
        public decimal? IdentificadorRef { get; set; }
        public decimal? ValorPago { get; set; }
        public DateTime? FechaPago { get; set; }

    }
    /// <summary>
    /// Holds one settlement line: a factor's code and label with its amount, optionally tied to a
    /// third party. CodFactor is a string while CodTercero is a nullable decimal, so the two are
    /// keyed differently.
    /// </summary>
    public class LiquidacionOTViewModel
    {
        public decimal CodPrestacion { get; set; }
        public string CodFactor { get; set; }
        public decimal Valor { get; set; }
        public string Factor { get; set; }
        public decimal? CodTercero { get; set; }
        public string Tercero { get; set; }

    }
    /// <summary>
    /// Bundles salary history for one prestación: two state flags, a non-nullable FechaStatus that
    /// reads DateTime.MinValue when unset, two nullable dates, and three lists that start empty.
    /// </summary>
    public class HistoriaSalarialOTListas
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public bool Liquidado { get; set; }
        public bool EsCuotasPartes { get; set; }
        public DateTime FechaStatus { get; set; }
        public DateTime? FechaEfectividad { get; set; }
        public DateTime? FechaPrescripcion { get; set; }

        public List<HistoriaLaboralPreViewModel> HistoriaSalarialLista { get; set; } = new List<HistoriaLaboralPreViewModel>();

        //Liquidacion
        public List<LiqVinculacionPreDet> LiqVinculacionDetLista { get; set; } = new List<LiqVinculacionPreDet>();
        public List<PrestacionLiquidacionDet_M> ListaLiquidacion { get; set; } = new List<PrestacionLiquidacionDet_M>();
    }
    /// <summary>
    /// Groups the labour and salary history lists, both created empty, with a
    /// HistoriaSalarialPensionListas that is also created by its initializer, so no member starts
    /// null.
    /// </summary>
    public class HistoriaOT
    {
        public List<HistoriaLaboral> HistoriaLaboralLista { get; set; } = new List<HistoriaLaboral>();
        public List<HistoriaSalarial> HistoriaSalarialLista { get; set; } = new List<HistoriaSalarial>();

        public HistoriaSalarialPensionListas HistoriaSalarialListas { get; set; } = new HistoriaSalarialPensionListas();
    }
    /// <summary>
    /// Holds one document entry for a prestación. EsObligatorio and EsValido are strings and Existe
    /// is a decimal, so callers compare against the exact values the filler uses instead of testing
    /// booleans; Criterios starts null.
    /// </summary>
    public class PrestacionDocumentoOT
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string TipoDocumento { get; set; }
        public string EsObligatorio { get; set; }
        public string NombreOriginal { get; set; }
        public string Ruta { get; set; }
        public string EsValido { get; set; }
        public decimal Existe { get; set; }
        public string Observaciones { get; set; }
        public List<CriterioDocumento_M> Criterios { get; set; }

        /// <summary>
        /// CodPrestacionOTConfig and CodEntidad are plain decimals, so they read 0 when never set.
        /// </summary>
        public decimal CodPrestacionOTConfig { get; set; }
        public decimal CodEntidad { get; set; }
    }

    /// <summary>
    /// Flat prestación record with uppercase fields. Many values come in pairs, such as FECHASTATUS
    /// and FECHASTATUSREF or VALORPAGO and VALORPAGOREF; each member of a pair is stored separately
    /// and neither is computed from the other.
    /// </summary>
    public class PrestacionOT_VPE
    {
        /// <summary>
        /// Only the six codes here plus CODSOLICITANTE and CODTIPOSOLICITANTE are non-nullable
        /// decimals; every other value type in this class is nullable.
        /// </summary>
        public decimal CODPRESTACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal CODESTADOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public decimal CODTIPOPRESTACIONPADRE { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public DateTime? FECHASOLICITUD { get; set; }
        public string TIPOPRESTACION { get; set; }
        public string TIPOTRAMITE { get; set; }
        public string PRESTACION { get; set; }
        public decimal? CODPRESTACIONREF { get; set; }
        public string NUMERORADICADO { get; set; }
        public DateTime? FECHARADICADO { get; set; }
        public string NUMERORADICADOREF { get; set; }
        public DateTime? FECHARADICADOREF { get; set; }
        public string NUMEROACTO { get; set; }
        public DateTime? FECHAACTOREF { get; set; }
        public string NUMEROACTOREF { get; set; }
        public DateTime? FECHAACTO { get; set; }
        public DateTime? FECHANOTIFICACION { get; set; }
        public DateTime? FECHANOTIFICACIONREF { get; set; }
        public DateTime? FECHAPAGO { get; set; }
        public decimal? VALORPAGO { get; set; }
        public DateTime? FECHAPAGOREF { get; set; }
        public decimal? VALORPAGOREF { get; set; }
        public decimal? CODMOTIVO { get; set; }
        public string DESCRIPCION { get; set; }
        public string NUMCUENTA { get; set; }
        public decimal? CODBANCO { get; set; }
        /// <summary>
        /// CODCUENTATIPO is a string, although the other Cod fields of this record are decimals.
        /// </summary>
        public string CODCUENTATIPO { get; set; }
        public string EMAILALTERNO { get; set; }
        public decimal CODSOLICITANTE { get; set; }
        public string SOLICITANTE { get; set; }
        public string EMAILSOLICITANTE { get; set; }        
        public string LIQUIDAR { get; set; }
        public decimal? CODTIPOPAGO { get; set; }
        public decimal? VALORFOMAG { get; set; }
        public DateTime? FECHASTATUS { get; set; }
        public decimal? VALORMESADASTATUS { get; set; }
        public DateTime? FECHAEFECTIVIDAD { get; set; }
        public decimal? VALORMESADAEFECTIVIDAD { get; set; }
        public DateTime? FECHAPRESCRIPCION { get; set; }
        public DateTime? FECHASTATUSREF { get; set; }
        public decimal? VALORMESADASTATUSREF { get; set; }
        public DateTime? FECHAEFECTIVIDADREF { get; set; }
        public decimal? VALORMESADAEFECTIVIDADREF { get; set; }
        public DateTime? FECHAPRESCRIPCIONREF { get; set; }
        public DateTime? FECHAMAXIMOPAGOSED { get; set; }
        public DateTime? FECHAMAXIMOPAGOFOMAG { get; set; }
        public decimal? CODTIPOCES { get; set; }
        public decimal? CODMOTIVOCES { get; set; }
        public decimal? CODMOTIVOCAMREG { get; set; }
        public decimal? CODREGIMENPARCIAL { get; set; }
        public DateTime? RPFECHADESDE { get; set; }
        public DateTime? RPFECHAHASTA { get; set; }
        public decimal? IDENTIFICADOREF { get; set; }
        public string CRONOGRAMA { get; set; }
        public decimal CODTIPOSOLICITANTE { get; set; }
        public DateTime? FECHAESTADO { get; set; }
        public string OBSERVACIONEMBARGO { get; set;}
    }
    /// <summary>
    /// Row with a TIPO text, a CODPRESTACIONECONOMICA key, employee and type codes, and radicado,
    /// act, notification and payment details; all of its dates and amounts are nullable.
    /// </summary>
    public class PrestacionPrevias_VPE
    {
        public string TIPO { get; set; }
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public string RADICADOXAA { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public string NUMERORADICADO { get; set; }
        public DateTime? FECHARADICADO { get; set; }
        public string NUMEROACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHANOTIFICACION { get; set; }
        public DateTime? FECHAPAGO { get; set; }
        public decimal? VALORPAGO { get; set; }
        public decimal? NUMVINCULACIONREF { get; set; }
    }

    /// <summary>
    /// Employee snapshot. Name parts, the combined APELLIDOS, EDAD and FECHANACIMIENTO are all
    /// stored separately, so assigning a new FECHANACIMIENTO leaves EDAD at whatever was loaded.
    /// FECHANACIMIENTO is non-nullable and reads DateTime.MinValue when unset.
    /// </summary>
    public class EmpleadoOT
    {
            public decimal CODEMPLEADO { get; set; }
            public string NOMBRE1 { get; set; }
            public string NOMBRE2 { get; set; }
            public string APELLIDO1 { get; set; }
            public string APELLIDO2 { get; set; }
            public string TIPODOCUMENTO { get; set; }
            public string NUMDOCUMENTO { get; set; }
            public DateTime FECHANACIMIENTO { get; set; }
            public decimal EDAD { get; set; }
            public string EMAIL { get; set; }
            public decimal? CODCIUDADRESIDENCIA { get; set; }
            public string CIUDADRESIDENCIA { get; set; }
            public string DIRECCION { get; set; }
            public string CARGO { get; set; }
            public string GRADOESCALAFON { get; set; }
            public string REGIMENPENSIONES { get; set; }
            public string REGIMENCESANTIAS { get; set; }
            public string VINCULACIONTIPO { get; set; }
            public string TIPOPRESTACIONPADRE { get; set; }
            public string TIPOPRESTACION { get; set; }
            public decimal CODTIPOPRESTACION { get; set; }
            public string TIPOTRAMITE { get; set; }
            public DateTime? FECHAPOSESION { get; set; }
            public DateTime? FECHAPOSESIONREF { get; set; }
            /// <summary>
            /// The status, effectivity and prescription dates and monthly values repeat those in
            /// PrestacionOT_VPE, each with a REF twin; the two classes are not linked.
            /// </summary>
            public DateTime? FECHASTATUS { get; set; }
            public decimal? VALORMESADASTATUS { get; set; }
            public DateTime? FECHAEFECTIVIDAD { get; set; }
            public decimal? VALORMESADAEFECTIVIDAD { get; set; }
            public DateTime? FECHAPRESCRIPCION { get; set; }
            public DateTime? FECHASTATUSREF { get; set; }
            public decimal? VALORMESADASTATUSREF { get; set; }
            public DateTime? FECHAEFECTIVIDADREF { get; set; }
            public decimal? VALORMESADAEFECTIVIDADREF { get; set; }
            public DateTime? FECHAPRESCRIPCIONREF { get; set; }
            public string APELLIDOS { get; set; }
            public string DEPENDENCIA { get; set; }
            public string TELEFONO { get; set; }
            public decimal? CODCIUDADUBICACIONLABORAL { get; set; }
            public string CIUDADUBICACIONLABORAL { get; set; }
            public string DEPARTAMENTOLABORAL { get; set; }
            public string MOVIL { get; set; }
            public decimal CODTIPODOCUMENTO { get; set; }
            public decimal SEMANASCOTIZADAS { get; set; }
            public string CONPASIVO { get; set; }
            public DateTime? FECHADECESO { get; set; }
            public string NIVEL { get; set; }
            /// <summary>
            /// HABILITARCAMPOS starts false explicitly and is the only member of this class with an
            /// initializer.
            /// </summary>
            public bool HABILITARCAMPOS { get; set; } = false;
    }

    /// <summary>
    /// Groups one act with its notification, its recurso and its step list. EstadoNotificacion is a
    /// text status held beside ActoNotificacion, not derived from it.
    /// </summary>
    public class PresOTActo_M
    {
        public PresOTActo_MPE PresOTActo { get; set; }
        public ActoNotificaPresOT_MPE ActoNotificacion { get; set; }
        public PresOTRecurso_MPE OTRecurso { get; set; }
        public List<PresOTActoDet_M> OTActoDetLista { get; set; }
        public string EstadoNotificacion { get; set; }
    }
    /// <summary>
    /// Holds one step of an act: the step record, its flow record, a text state, and start and end
    /// dates, either of which may be null.
    /// </summary>
    public class PresOTActoDet_M
    {
        public PresOTActoDet_MPE PresOTActoDet { get; set; }
        public PresOTActoFlujo_MPE PresOTActoFlujo { get; set; }
        public string Estado { get; set; }
        public DateTime? FechaIni { get; set; }
        public DateTime? FechaFin { get; set; }
    }

    /// <summary>
    /// Reparto filter holder: the nullable CodEntidad and CodEmpleado may be left unset, and
    /// FiltroLista starts empty so rows can be appended directly.
    /// </summary>
    public class PresOTRepartoFiltroViewModel
    {
        public decimal? CodEntidad { get; set; }
        public string Entidad { get; set; }
        public decimal? CodEmpleado { get; set; }
        public List<FiltroRepartoItemOT> FiltroLista { get; set; } = new List<FiltroRepartoItemOT>();
    }
    /// <summary>
    /// Holds one reparto row: prestación, employee and solicitante codes with their labels, the
    /// state as a nullable code plus text, Termino as text, and the assigned user together with a
    /// UsuarioAsignadoInactivo text.
    /// </summary>
    public class FiltroRepartoItemOT
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public decimal CodSolicitante { get; set; }
        public string Solicitante { get; set; }
        public string TipoSolicitante { get; set; }
        public string Prestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public string TipoTramite { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
        public string Termino { get; set; }
        public string UsuarioAsignado { get; set; }
        public decimal CodEntidad { get; set; }
        public string UsuarioAsignadoInactivo { get; set; }
    }
    /// <summary>
    /// Beneficiary row of a prestación. RPTE-prefixed fields form a second identity and contact set
    /// beside the beneficiary's own, and REF-suffixed fields pair with the unsuffixed ones. Flags
    /// such as SUSPENDIDO, ESPREVIO and NOTIENEDERECHO are strings rather than bools.
    /// </summary>
    public class PrestacionOTBeneficiario_MPE
    {
        public decimal CODPRESTACIONOTBENEFICIARIO { get; set; }
        public decimal CODPRESTACION { get; set; }
        /// <summary>
        /// NOMBRECOMPLETO is stored beside NOMBRE1, NOMBRE2, APELLIDO1 and APELLIDO2 and is not
        /// built from them.
        /// </summary>
        public string NOMBRECOMPLETO { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public decimal CODPARENTESCO { get; set; }
        public DateTime? FECHANACIMIENTO { get; set; }
        /// <summary>
        /// EDAD is nullable and stored, not computed from FECHANACIMIENTO.
        /// </summary>
        public decimal? EDAD { get; set; }
        public string DIRECCION { get; set; }
        /// <summary>
        /// PORCENTAJEPAGO is a nullable decimal with no range enforced in this class.
        /// </summary>
        public decimal? PORCENTAJEPAGO { get; set; }
        public string EMAIL { get; set; }
        public string TELEFONO { get; set; }
        public decimal? CODCIUDAD { get; set; }
        public string TIENEDISCAPACIDAD { get; set; }
        public decimal? PORCENTAJEINVALIDEZ { get; set; }
        public decimal? CODBANCO { get; set; }
        public decimal? CODTIPOPAGO { get; set; }
        public string CODCUENTATIPO { get; set; }
        public string NUMCUENTA { get; set; }
        public decimal? RPTECODTIPODOCUMENTO { get; set; }
        public string RPTENUMDOCUMENTO { get; set; }
        public string RPTENOMBRECOMPLETO { get; set; }
        public string RPTEAPELLIDO1 { get; set; }
        public string RPTEAPELLIDO2 { get; set; }
        public string RPTENOMBRE1 { get; set; }
        public string RPTENOMBRE2 { get; set; }
        public string RPTEDIRECCION { get; set; }
        public decimal? RPTECODCIUDAD { get; set; }
        public string RPTETELEFONO { get; set; }
        public string RPTEEMAIL { get; set; }
        public string RPTERELACION { get; set; }
        public string SUSPENDIDO { get; set; }
        public string ESPREVIO { get; set; }
        public string MENSAJEPAGO { get; set; }
        /// <summary>
        /// CONSULTA_RNEC, CODESTADODOC_RNEC and FECHA_RNEC share the _RNEC suffix and are held as
        /// text, nullable code and nullable date respectively.
        /// </summary>
        public string CONSULTA_RNEC { get; set; }
        public decimal? CODESTADODOC_RNEC { get; set; }
        public DateTime? FECHA_RNEC { get; set; }
        public string ULTIMAINCONSISTENCIA { get; set; }
        public string NOTIENEDERECHO { get; set; }
        public decimal? PORCENTAJEPAGOREF { get; set; }
        public decimal? CODPARENTESCOREF { get; set; }
        public decimal? PORCENTAJEINVALIDEZREF { get; set; }
        public string RPTENOMBRECOMPLETOREF { get; set; }
        public string SUSPENDIDOREF { get; set; }
        public string ULTIMAINCONSISTENCIAREF { get; set; }
        public string NOTIENEDERECHOREF { get; set; }
        /// <summary>
        /// CODESTADOPAGO is nullable, so a row with no payment state reads null rather than 0.
        /// </summary>
        public decimal? CODESTADOPAGO { get; set; }
    }
}
