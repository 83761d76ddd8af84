/*
 * Plain data classes with no methods: request and liquidation models for a pensioner's benefit,
 * court-ruling (fallo) process models, contributed-time rows and a resolution-text row. The only
 * logic is two read-only full-name properties, one on DatosPensionadoPrestacion and one on
 * DatosRepresentanteLegal, and both use the same formula. The request and liquidation models each
 * embed a DatosPensionadoPrestacion, an optional DatosRepresentanteLegal and a list of
 * BeneficiarioItem. SolicitudFalloViewModel groups FalloDatos, PensionFalloDatos and
 * PrestacionOTTiempoCotizado rows. Properties with initializers start as fresh instances or empty
 * lists. Those without one, such as DatosRepresentanteLegal, InformacionBancaria,
 * ObservacionEmpleadoLista and both members of PrestacionOTPensionado_M, stay null until assigned.
 */
using FendaNo.Modelo.PE;
using System;
using System.Collections.Generic;
using System.Web;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Non-nullable decimals here default to 0, and FechaSolicitud defaults to DateTime.MinValue,
    /// when never assigned. An unset code is therefore indistinguishable from a real 0, while the
    /// nullable members keep "not given" apart from zero.
    /// </summary>
    public class SolicitudPrestacionPensionadoViewModel
    {        
        public decimal      CodProcesoPrestacion          { get; set; }    
        public decimal      CodPrestacion          { get; set; }    
        public decimal      NumVinculacion          { get; set; }    
        public decimal      CodEstadoPrestacion          { get; set; }    
        public decimal      CodTipoTramite          { get; set; }    
        public decimal      CodTipoPrestacion          { get; set; }

        /// <summary>
        /// An enum property that is never assigned holds the underlying value 0, whatever member
        /// that maps to.
        /// </summary>
        public EnumTipoPensionCorrespondiente TipoPensionCorrespondiente { get; set; }
        
        public decimal?     CodTipoPrestacionPadre          { get; set; }    
        public string       TipoTramite          { get; set; }    
        public bool       EsEditar          { get; set; }
        public string CertificaTexto { get; set; }
        public string AutorizaTexto { get; set; }
        public bool EsUsuarioExterno { get; set; }
        /// <summary>
        /// The initializer means reads such as DatosEmpleado.Pensionado work right after
        /// construction, unless a caller assigns null.
        /// </summary>
        public DatosPensionadoPrestacion DatosEmpleado { get; set; }=new DatosPensionadoPrestacion();

        public DateTime FechaSolicitud { get; set; }
        public string NumeroResolucionObjeto { get; set; }
        public DateTime? FechaResolucionObjeto { get; set; }
        public DateTime? FechaEjecutoria { get; set; }

        public decimal? CodTipoFallo { get; set; }
        public string Juzgado { get; set; }
        public string NumeroProceso { get; set; }
        public decimal? CodInstancia { get; set; }

        public string Observaciones { get; set; }

        public string CodTipoRepresentante { get; set; }
        /// <summary>
        /// No initializer, so this is null whenever no representative was loaded; callers must
        /// check before reading its fields.
        /// </summary>
        public DatosRepresentanteLegal DatosRepresentanteLegal { get; set; }

        /// <summary>
        /// These sit beside CodParentesco and TarjetaProfesional inside DatosRepresentanteLegal.
        /// Nothing in these classes links the two copies, so each must be filled on its own.
        /// </summary>
        public decimal? ParentescoRpte { get; set; }
        public string TarjetaProfesionalRpte { get; set; }

        public decimal? PerdidaCapacidadLaboral { get; set; }
        public DateTime? FechaDictamen { get; set; }
        public DateTime? FechaEstructuracion { get; set; }                                       
        public DateTime? FechaFallecimiento { get; set; }
        public DateTime? FechaFinPension { get; set; }
        
        public string ObservacionRpta { get; set; }

        public decimal? ValorMesada { get; set; }


        /// <summary>
        /// Nullable, so a missing discount value or percentage stays null rather than 0. No
        /// relation between the three values is computed here.
        /// </summary>
        public decimal? ValorDevolucionDescuento { get; set; }
        public decimal? PorcentajeAnteriorDescuento { get; set; }
        public decimal? PorcentajeActualDescuento { get; set; }


        public DateTime? FechaPrescripcionOrdenada { get; set; }

        /// <summary>
        /// Only the request model carries bank details; the liquidation model has no counterpart,
        /// and this stays null until assigned.
        /// </summary>
        public InformacionBancariaOT InformacionBancaria { get; set; }

        public List<BeneficiarioItem> Beneficiarios { get; set; } = new List<BeneficiarioItem>();
    }
    /// <summary>
    /// Every member is a string, so an account number keeps any leading zeros and is never treated
    /// as a number.
    /// </summary>
    public class InformacionBancariaOT
    {
        public string Banco { get; set; }
        public string Sucursal { get; set; }
        public string NumeroCuenta { get; set; }
        public string TipoCuenta { get; set; }
    }
    /// <summary>
    /// Repeats the request model's fields by copy rather than by inheritance, leaves out
    /// InformacionBancaria, and adds liquidation data. A field added to one class does not appear
    /// in the other.
    /// </summary>
    public class LiquidacionPrestacionPensionadoViewModel
    {
        public decimal CodProcesoPrestacion { get; set; }
        public decimal CodPrestacion { get; set; }
        public decimal NumVinculacion { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public decimal CodTipoPrestacion { get; set; }

        public EnumTipoPensionCorrespondiente TipoPensionCorrespondiente { get; set; }

        public decimal? CodTipoPrestacionPadre { get; set; }
        public string TipoTramite { get; set; }
        public bool EsEditar { get; set; }
        public string CertificaTexto { get; set; }
        public string AutorizaTexto { get; set; }
        public bool EsUsuarioExterno { get; set; }
        public DatosPensionadoPrestacion DatosEmpleado { get; set; } = new DatosPensionadoPrestacion();

        public DateTime FechaSolicitud { get; set; }
        public string NumeroResolucionObjeto { get; set; }
        public DateTime? FechaResolucionObjeto { get; set; }
        public DateTime? FechaEjecutoria { get; set; }

        public decimal? CodTipoFallo { get; set; }
        public string Juzgado { get; set; }
        public string NumeroProceso { get; set; }
        public decimal? CodInstancia { get; set; }

        public string Observaciones { get; set; }

        public string CodTipoRepresentante { get; set; }
        public DatosRepresentanteLegal DatosRepresentanteLegal { get; set; }

        public decimal? ParentescoRpte { get; set; }
        public string TarjetaProfesionalRpte { get; set; }

        public decimal? PerdidaCapacidadLaboral { get; set; }
        public DateTime? FechaDictamen { get; set; }
        public DateTime? FechaEstructuracion { get; set; }
        public DateTime? FechaFallecimiento { get; set; }
        public DateTime? FechaFinPension { get; set; }

        public string ObservacionRpta { get; set; }

        public decimal? ValorMesada { get; set; }


        public decimal? ValorDevolucionDescuento { get; set; }
        public decimal? PorcentajeAnteriorDescuento { get; set; }
        public decimal? PorcentajeActualDescuento { get; set; }
        /// <summary>
        /// Exists only in the liquidation model, next to the previous and current percentages it
        /// shares with the request model.
        /// </summary>
        public decimal? NuevoPorcentajeDescuento { get; set; }


        public DateTime? FechaPrescripcionOrdenada { get; set; }

        public List<BeneficiarioItem> Beneficiarios { get; set; } = new List<BeneficiarioItem>();


        public bool EsIndexacion { get; set; }
        public bool ReconoceMesadaSucesiva { get; set; }
        public string CodFactorLog { get; set; }

        public string Liquidar { get; set; }

        /// <summary>
        /// Both lists start empty, so a liquidation with no detail or capital rows enumerates to
        /// nothing instead of throwing.
        /// </summary>
        public List<PrestacionLiquidacionDet_M> ListaLiquidacion { get; set; } = new List<PrestacionLiquidacionDet_M>();
        public List<PrestacionFalloCapital_MPE> ListaFalloCapital { get; set; } = new List<PrestacionFalloCapital_MPE>();
        
        /// <summary>
        /// Nullable like the other amounts, so a zero cost is different from one that was never
        /// entered.
        /// </summary>
        public decimal? ValorCostas { get; set; }
        public DateTime? FechaPagoLimIntereses { get; set; }
        public decimal? CondicionPorcentajeDevolucion { get; set; }
        public decimal? TipoCondicionPorcentajeDevolucion { get; set; }
    }
    /// <summary>
    /// Pensioner data shown with a request. Every value except NumVinculacion and CodTipoDocumento
    /// may be absent.
    /// </summary>
    public class DatosPensionadoPrestacion
    {
        public decimal NumVinculacion { get; set; }
        /// <summary>
        /// Computed on every read and never stored. Null name parts turn into empty strings in C#
        /// concatenation. Example: Nombre1 "Ana", Nombre2 null, Apellido1 "Gil", Apellido2 "Paz"
        /// gives "Ana" + " " + "" + "  " + "Gil" + " " + "Paz", that is "Ana   Gil Paz" with three
        /// spaces.
        /// </summary>
        public string Pensionado { get => Nombre1 + " " + Nombre2 + "  " + Apellido1 + " " + Apellido2; }
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        public string TipoPrestacion { get; set; }
        public string TipoTramite { get; set; }
        public string TipoDocumento { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public string NumeroResolucion { get; set; }
        public DateTime? FechaResolucion { get; set; }
        public DateTime? FechaEstatus { get; set; }
        /// <summary>
        /// The status and effectiveness values each pair a nullable date with a nullable monthly
        /// amount, and ValorUltimaMesada is kept separately. None is derived from another here.
        /// </summary>
        public decimal? ValorMesadaEstatus { get; set; }
        public DateTime? FechaEfectividad { get; set; }
        public decimal? ValorMesadaEfectividad { get; set; }
        public decimal? ValorUltimaMesada { get; set; }

        /// <summary>
        /// The health discount is held both as an amount and as a percentage, and neither is
        /// computed from the other.
        /// </summary>
        public decimal? ValorDescuentoSalud { get; set; }
        public decimal? ValorDescuentoSaludPorcentaje { get; set; }
        public decimal? NumeroMesadasReconocidas { get; set; }

    }

    /// <summary>
    /// Legal representative or attorney details. The name parts, document and contact fields are
    /// all strings.
    /// </summary>
    public class DatosRepresentanteLegal
    {        
        /// <summary>
        /// Same formula as Pensionado: one space, then two spaces between Nombre2 and Apellido1,
        /// then one space, with null parts becoming empty strings.
        /// </summary>
        public string RepresentanteLegal { get => Nombre1 + " " + Nombre2 + "  " + Apellido1 + " " + Apellido2; }
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        public string TipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }


        public string Direccion { get; set; }
        public string Departamento { get; set; }
        public string Ciudad { get; set; }
        public string Telefono { get; set; }
        public string Email { get; set; }

        /// <summary>
        /// The explicit false equals the bool default, so a new instance is not marked as an
        /// attorney until set.
        /// </summary>
        public bool EsApoderado { get; set; } = false;

        public decimal? CodParentesco { get; set; }
        public string TarjetaProfesional { get; set; }
        /// <summary>
        /// A nullable numeric code held beside the string TipoDocumento. The two are independent
        /// and can disagree.
        /// </summary>
        public decimal? CodTipoDocumento { get; set; }

        public decimal CodPrestacion { get; set; }
        
    }

    /// <summary>
    /// Porcentaje and Edad are strings, so any arithmetic or sorting on them needs parsing first.
    /// FechaResolucion is non-nullable and reads DateTime.MinValue when unset.
    /// </summary>
    public class BeneficiarioItem
    {
        public string NombreCompleto { get; set; }
        public string TipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public string TipoPrestacion { get; set; }

        public string Porcentaje { get; set; }
        public string Edad { get; set; }
        public string Parentesco { get; set; }
        public string NumeroResolucion { get; set; }
        public DateTime FechaResolucion { get; set; }
        public bool EsFalloReconocido { get; set; }
    }

    /// <summary>
    /// Neither member is initialized, so both are null until a caller assigns them.
    /// </summary>
    public class PrestacionOTPensionado_M
    {
        public PrestacionOTPensionado_MPE prestacionOTPensionado { get; set; }
        public CalculoIntereses CalculoIntereses { get; set; }
    }

    public class FiltroFalloViewModel
    {
        public decimal CodEmpleado { get; set; }
        /// <summary>
        /// These codes are nullable so an empty choice can be held as null. In CrearFalloViewModel
        /// the same codes are non-nullable and fall back to 0.
        /// </summary>
        public decimal? CodTipoPrestacionPadre { get; set; }  // DROP-DOWN LIST
        public decimal? CodTipoPrestacion { get; set; }       // DROP-DOWN LIST
        public decimal? CodTipoTramite { get; set; }          // DROP-DOWN LIST
        public string NombreEmpleado { get; set; }
        public string TipoIdentificacionEmpleado { get; set; }
        public string IdentificacionEmpleado { get; set; }
        public string SecretariaEmpleado { get; set; }

        /// <summary>
        /// Starts empty, so a search with no matching processes still enumerates safely.
        /// </summary>
        public List<ProcesoFallo> Procesos { get; set; } = new List<ProcesoFallo>();
    }

    public class ProcesoFallo
    {
        public decimal CodPrestacion { get; set; }
        public string TipoTramite { get; set; }
        public string TipoPrestacion { get; set; }
        public string ProcesoPaso { get; set; }
        public string Estado { get; set; }
        public DateTime? Fecha { get; set; }
        public string NumeroDocumento { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string RadicadoPor { get; set; }
        public string RadicadoPorNit { get; set; }
    }

    public class ProcesoFalloViewModel
    {
        public decimal CodPrestacion { get; set; }
        public string NombreEmpleado { get; set; }
        public string IdentificacionEmpleado { get; set; }
        public string SecretariaEmpleado { get; set; }
        public bool PuedeDesistir { get; set; }
        /// <summary>
        /// Both the step list and the general information start populated with empty objects, so
        /// they can be read without null checks.
        /// </summary>
        public List<PasoFalloMD> ProcesoPasos { get; set; } = new List<PasoFalloMD>();
        public InformacionGeneralFallo InformacionGeneral { get; set; } = new InformacionGeneralFallo();
    }

    public class PasoFalloMD
    {
        public decimal CodProcesoPaso { get; set; }
        public string ProcesoPaso { get; set; }
        public string Descripcion { get; set; }
        public decimal CodResponsable { get; set; }
        public decimal CodTipoPaso { get; set; }
        /// <summary>
        /// The date is kept as text, so comparing or ordering steps by it needs parsing.
        /// </summary>
        public string Fecha { get; set; }
        public string EstadoPrestacion { get; set; }
        public string Usuario { get; set; }
        public bool Existe { get; set; }
        /// <summary>
        /// Nullable, so a step with no prestación process or step state can still be listed.
        /// </summary>
        public decimal? CodProcesoPrestacion { get; set; }
        public decimal? CodEstadoPaso { get; set; }
    }

    public class InformacionGeneralFallo
    {
        public string TipoTramite { get; set; }
        public DateTime? Fecha { get; set; }
        public string Estado { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public string NumeroRadicado { get; set; }
        public string Prestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public decimal? CodEstado { get; set; }
        public string RadicadoPorOficio { get; set; }
    }
    /// <summary>
    /// All codes are non-nullable decimals, so any code never supplied arrives as 0.
    /// </summary>
    public class CrearFalloViewModel
    {
        public decimal CodEmpleado { get; set; }
        public decimal CodTipoPrestacionPadre { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public decimal CodProcesoPaso { get; set; }
        public decimal CodEntidad { get; set; }
        public decimal Edad { get; set; }
        public string RadicadoPorOficio { get; set; }

        public string NombreEmpleado { get; set; }
        public string TipoIdentificacionEmpleado { get; set; }
        public string IdentificacionEmpleado { get; set; }
        public string SecretariaEmpleado { get; set; }

    }

    /// <summary>
    /// The largest model. Representative data is flattened into the *Represent fields instead of
    /// using DatosRepresentanteLegal, and EsApoderado is held at this level.
    /// </summary>
    public class SolicitudFalloViewModel
    {
        public decimal CodProcesoPrestacion { get; set; }
        public decimal CodPrestacion { get; set; }
        public decimal CodPrestacionRef { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public decimal CodTipoPrestacionPadre { get; set; }
        public string TipoTramite { get; set; }
        public bool EsEditar { get; set; }
        public string CertificaTexto { get; set; }
        public string AutorizaTexto { get; set; }
        public string EmailAlterno { get; set; }
        public bool EsUsuarioExt { get; set; }
        public bool EsApoderado { get; set; }
        public string TipoPre { get; set; }
        public decimal CodTipoPrestacionHomologo { get; set; }
        public decimal CodTipoPrestacionHomologoPensionado { get; set; }
        public string NumRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public string NumActo { get; set; }
        public DateTime? FechaActo { get; set; }
        public DateTime? FechaNotificacion { get; set; }
        public decimal? CodBanco { get; set; }
        public string CodCuentaTipo { get; set; }
        public string NumCuenta { get; set; }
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
        /// <summary>
        /// Kept beside EmailRepresent, but nothing in this class compares the two.
        /// </summary>
        public string ConfirmEmailRepresent { get; set; }
        public string TelefonoRepresent { get; set; }
        public string TelefonoFijoRepresent { get; set; }
        public string MovilRepresent { get; set; }

        public decimal CodMotivo { get; set; }
        public string Descripcion { get; set; }
        public decimal NumVinculacionRef { get; set; }
        public DatosEmpleadoOT DatosEmpleado { get; set; } = new DatosEmpleadoOT();
        public FalloDatos Fallo { get; set; } = new FalloDatos();
        public PensionFalloDatos Pension { get; set; } = new PensionFalloDatos();
        /// <summary>
        /// Built with two zero arguments, so the property is never null after construction.
        /// </summary>
        public PrestacionOTCtrl_MPE CtrlOT { get; set; } = new PrestacionOTCtrl_MPE(0, 0);
        /// <summary>
        /// The only list here without an initializer, so it is null until assigned.
        /// </summary>
        public List<PrestacionObs_MPE> ObservacionEmpleadoLista { get; set; }
        public List<PrestacionOTTiempoCotizado> TiemposCotizados { get; set; } = new List<PrestacionOTTiempoCotizado>();
        /// <summary>
        /// An int held apart from the per-row Semanas values. It is not computed from
        /// TiemposCotizados in this class.
        /// </summary>
        public int TotalSemanas { get; set; }
        public bool RequiereTiemposCotizados { get; set; }
    }

    /// <summary>
    /// FechaEjecutoria, FechaCumplimiento and FechaMandamiento are non-nullable and read
    /// DateTime.MinValue when never set, while the instance code and date are nullable.
    /// </summary>
    public class FalloDatos
    {
        public decimal CodTipoFallo { get; set; }
        public string Juzgado { get; set; }
        public string NumProceso { get; set; }
        public DateTime FechaEjecutoria { get; set; }
        public decimal? CodTipoDocumentoDemte { get; set; }
        public string Nombre1Demte { get; set; }
        public string Nombre2Demte { get; set; }
        public string Apellido1Demte { get; set; }
        public string Apellido2Demte { get; set; }
        public string NumdocumentoDemte { get; set; }
        public DateTime FechaCumplimiento { get; set; }
        public DateTime FechaMandamiento { get; set; }
        public decimal? CodInstancia { get; set; }
        public DateTime? FechaInstancia { get; set; }
    }

    public class PensionFalloDatos
    {
        public DateTime? FECHASTATUS { get; set; }
        public decimal? VALORMESADASTATUS { get; set; }
        public DateTime? FECHAEFECTIVIDAD { get; set; }
        public decimal? VALORMESADAEFECTIVIDAD { get; set; }
        /// <summary>
        /// A text form of the capacity percentage is stored beside the nullable decimal form, and
        /// no conversion between them happens here.
        /// </summary>
        public string TxtPorcentajeCapacidadLaboral { get; set; }
        public decimal? PorcentajeCapacidadLaboral { get; set; }
        public DateTime? FECHADICTAMEN { get; set; }
        public DateTime? FECHAESTRUCTURACION { get; set; }
    }

    /// <summary>
    /// Carries only the prestación code, the reason code, free-text observations and one extra
    /// string.
    /// </summary>
    public class DesistirFalloViewModel
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodMotivoDesistimiento { get; set; }
        public string ObsDesistimiento { get; set; }
        public string DesistirParte1 { get; set; }
    }

    public class PrestacionOTTiempoCotizado
    {
        //Datos de llave primaria
        public decimal CodPrestacion { get; set; }
        public decimal CodTiempoCotizado { get; set; }

        /// <summary>
        /// Both the fund code and its name are stored. Semanas is a nullable int and is not derived
        /// from FechaInicio and FechaFin here.
        /// </summary>
        public decimal CodFondo { get; set; }
        public string Fondo { get; set; }

        public DateTime? FechaInicio { get; set; }
        public DateTime? FechaFin { get; set; }
        public int? Semanas { get; set; }
    }
    /// <summary>
    /// The same fields as PrestacionOTTiempoCotizado, minus CodTiempoCotizado and Fondo.
    /// </summary>
    public class AdicionarTiempoCotizadoViewModel
    {
        public decimal   CodPrestacion          { get; set; }    
        public decimal   CodFondo          { get; set; }    
        public DateTime? FechaInicio          { get; set; }    
        public DateTime? FechaFin          { get; set; }    
        public int? Semanas          { get; set; }
    }
    /// <summary>
    /// Upper-case property names. FECHA is non-nullable, so an unset row reads DateTime.MinValue.
    /// </summary>
    public class PrestacionResolutiva_MPE
    {
        public decimal    CODPRESTACION     { get; set; }
        public decimal    CODRESULTADO      { get; set; }
        public decimal    CONSECUTIVO       { get; set; }
        public string     RESOLUTIVA        { get; set; }
        public string     USUARIO           { get; set; }
        public DateTime    FECHA             { get; set; }
    }
    public class PrestacionSXM_M
    {

    }
}
