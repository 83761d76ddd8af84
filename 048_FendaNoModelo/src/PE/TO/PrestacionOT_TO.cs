/*
 * Defines transfer objects for OT screens. They cover employee header data, a flat request row
 * with REF counterparts, rows of previous benefits, search and assignment filters with their
 * result items, salary-history lists, and small pensioner and manual-factor records. All of them
 * are property bags, and the only computed member is the employee's full name. The filter view
 * models hold their criteria fields alongside a FiltroLista of result items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// Text descriptions and codes sit side by side, for example TipoDocumento and
    /// CodTipoDocumento, and nothing keeps each pair in agreement.
    /// </summary>
    public class DatosEmpleadoOT_TO
    {
        public decimal CodEmpleado { get; set; }
        /// <summary>
        /// The full name is rebuilt on every read and cannot be set. In C# a null part concatenates
        /// as empty, and the result is not trimmed. For example, Nombre1 "A", Nombre2 null,
        /// Apellido1 "B" and Apellido2 "C" give "A" + " " + "" + "  " + "B" + " " + "C", which is
        /// "A   B C" with three spaces.
        /// </summary>
        public string Empleado => Nombre1 + " " + Nombre2 + "  " + Apellido1 + " " + Apellido2;
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        public string TipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public string TipoTramite { get; set; }
        public string TipoDocumento { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public string DireccionResidencia { get; set; }
        public string CiudadResidencia { get; set; }
        public string Email { get; set; }
        public string Telefono { get; set; }
        public string Dependencia { get; set; }
        public string NivelContratacion { get; set; }
        public DateTime FechaNacimiento { get; set; }
        /// <summary>
        /// Edad is stored, not computed from FechaNacimiento here, so the two can disagree if only
        /// one is set.
        /// </summary>
        public decimal Edad { get; set; }
        public DateTime? FechaFallecimiento { get; set; }
    }


    /// <summary>
    /// This is a flat read row of a request. FECHASOLICITUD is nullable here but non-nullable in
    /// PrestacionOTPen_MPE_TO, so mapping from this type into that one has to handle null.
    /// </summary>
    public class PrestacionOT_VPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal CODESTADOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        /// <summary>
        /// The PADRE code and the own type code are both non-nullable, so an unset value reads as
        /// 0, not null.
        /// </summary>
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
        /// <summary>
        /// The act fields with and without REF are declared interleaved, and each one is
        /// independent, so pair them by name, not by position.
        /// </summary>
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
        public string CODCUENTATIPO { get; set; }
        public string EMAILALTERNO { get; set; }
        public decimal CODSOLICITANTE { get; set; }
        public string SOLICITANTE { get; set; }
        public string EMAILSOLICITANTE { get; set; }
        public string LIQUIDAR { get; set; }
        public decimal? CODTIPOPAGO { get; set; }

        /// <summary>
        /// The valuation fields here use VALORMESADAEFECTIVIDAD and FECHAPRESCRIPCION, while
        /// PrestacionOTPen_MPE_TO uses VALORMESADA and FECHAPRESCRIPCIONOT. Copying between the two
        /// types therefore cannot rely on matching property names.
        /// </summary>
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
        /// <summary>
        /// The SED and FOMAG maximum payment dates are separate nullable values, and neither is
        /// derived from the other.
        /// </summary>
        public DateTime? FECHAMAXIMOPAGOSED { get; set; }
        public DateTime? FECHAMAXIMOPAGOFOMAG { get; set; }
        public decimal? CODTIPOCES { get; set; }
        public decimal? CODMOTIVOCES { get; set; }
        public decimal? CODMOTIVOCAMREG { get; set; }
        public decimal? CODREGIMENPARCIAL { get; set; }
        /// <summary>
        /// The RP start and end dates are both nullable, and nothing here requires the start to
        /// precede the end.
        /// </summary>
        public DateTime? RPFECHADESDE { get; set; }
        public DateTime? RPFECHAHASTA { get; set; }
        public decimal? IDENTIFICADOREF { get; set; }
    }

    /// /////////////////////// ESPECIFICOS ////////////////////////////

    public class PrestacionPrevias_VPE_TO
    {
        /// <summary>
        /// CODPRESTACIONECONOMICA is the row key. TIPO and RADICADOXAA are free strings held next
        /// to NUMERORADICADO, and nothing derives one from another.
        /// </summary>
        public string TIPO { get; set; }
        public decimal CODPRESTACIONECONOMICA { get; set; }

        public string RADICADOXAA { get; set; }

        public decimal CODEMPLEADO { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public string NUMERORADICADO { get; set; }
        public DateTime? FECHARADICADO { get; set; }
        /// <summary>
        /// The act fields are named NUMEROACTOADMINISTRATIVO and FECHAACTOADMINISTRATIVO here,
        /// unlike NUMEROACTO and FECHAACTO in the OT types, so a mapping must rename them.
        /// </summary>
        public string NUMEROACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHANOTIFICACION { get; set; }
        public DateTime? FECHAPAGO { get; set; }
        public decimal? VALORPAGO { get; set; }
        public decimal? NUMVINCULACIONREF { get; set; }
    }


    /// <summary>
    /// Every numeric and date criterion is nullable, so each can be left unset on its own. Current
    /// and new assignee are separate strings, so both can travel in one object.
    /// </summary>
    public class PrestacionOTFiltroViewModel_TO
    {
        public decimal? CodTipoSolicitante { get; set; }
        public decimal? CodSolicitante { get; set; }
        public decimal? CodEmpleado { get; set; }
        public decimal? CodTipoPrestacionPadre { get; set; }
        public decimal? CodTipoPrestacion { get; set; }
        public decimal? CodTipoTramite { get; set; }
        public string UsuarioAsignado { get; set; }
        public string NuevoUsuarioAsignado { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
        public string TipoConsulta { get; set; }
        public DateTime? FechaRadicacion { get; set; }
        public string NumeroRadicacion { get; set; }
        /// <summary>
        /// FiltroLista starts as an empty list, so a new filter never has a null result list unless
        /// one is assigned.
        /// </summary>
        public List<FiltroOTItem_TO> FiltroLista { get; set; } = new List<FiltroOTItem_TO>();
    }


    /// <summary>
    /// A result row pairing codes with display texts. Here Empleado is a plain settable string,
    /// unlike the computed name in DatosEmpleadoOT_TO.
    /// </summary>
    public class FiltroOTItem_TO
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string Empleado { get; set; }
        public decimal CodSolicitante { get; set; }
        public string Solicitante { get; set; }
        public decimal CodTipoSolicitante { get; set; }
        public string TipoSolicitante { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public string TipoTramite { get; set; }
        public string Observaciones { get; set; }
        public DateTime? FechaSolicitud { get; set; }
        public DateTime? FechaVencida { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public string Estado { get; set; }
        public decimal? CodTerminos { get; set; }
        public string Terminos { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        /// <summary>
        /// The order values are nullable, so a row may carry no order at all, and any sort over
        /// them must place nulls.
        /// </summary>
        public decimal? OrdenEstado { get; set; }
        public decimal? OrdenTramite { get; set; }
        public string UsuarioDocumentos { get; set; }
        public string UsuarioSustanciacion { get; set; }
        public string NumeroRadicado { get; set; }
        public decimal? CodPrestacionRef { get; set; }

        /// <summary>
        /// These five markers are strings, not bools, so the values they hold are set by whoever
        /// fills the row, not by this type.
        /// </summary>
        public string EstadoNotificacion { get; set; }
        public string ActoFlujo { get; set; }
        public string OnLiquidacion { get; set; }
        public string OnRespuesta { get; set; }
        public string OnActo { get; set; }
    }


    /// <summary>
    /// An uppercase row close to FiltroOTItem_TO. Here ORDENTRAMITE and FECHAESTADO are
    /// non-nullable, while OrdenTramite there is nullable. Copying from this row into that one is
    /// an implicit decimal to decimal? conversion, but the reverse needs null handling.
    /// </summary>
    public class PrestacionOTGest_VPE_TO 
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string EMPLEADO { get; set; }
        public decimal CODSOLICITANTE { get; set; }
        public decimal CODTIPOSOLICITANTE { get; set; }
        public string SOLICITANTE { get; set; }
        public string TIPOSOLICITANTE { get; set; }
        public string PRESTACION { get; set; }
        public string TIPOPRESTACION { get; set; }
        public string TIPOTRAMITE { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOPRESTACIONPADRE { get; set; }
        public decimal CODESTADOPRESTACION { get; set; }
        public DateTime? FECHASOLICITUD { get; set; }
        public DateTime FECHAESTADO { get; set; }
        public string ESTADO { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public DateTime? FECHARADICADO { get; set; }
        public string NUMERORADICADO { get; set; }
        public decimal ORDENTRAMITE { get; set; }
        public decimal CODCONEXION { get; set; }
        public decimal? CODTERMINOS { get; set; }
        public string TERMINOS { get; set; }
        public string USUARIODOCUMENTOS { get; set; }
        public string USUARIOSUSTANCIACION { get; set; }
        public decimal? CODPRESTACIONREF { get; set; }
        public string ESTADONOTIFICACION { get; set; }
        public string ACTOFLUJO { get; set; }
    }

    /// <summary>
    /// Bundles a beneficiary with its bank and account-type records. None of the three is
    /// initialized, so each is null until assigned.
    /// </summary>
    public class PrestacionOTBeneficiario_M_TO
    {
        public PrestacionOTBeneficiario_TO PrestacionOTBeneficiario { get; set; }
        public Banco_MPE_TO Banco { get; set; }
        public CuentaTipo_MPE_TO CuentaTipo { get; set; }
    }

    /// <summary>
    /// The assignee appears both as the string UsuarioAsignado and as the numeric
    /// CodUsuarioAsignado, and the two are independent.
    /// </summary>
    public class FiltroRepartoOTViewModel_TO
    {
        public decimal? CodSolicitante { get; set; }
        public decimal? CodEmpleado { get; set; }
        public decimal? CodPrestacion { get; set; }
        public string UsuarioAsignado { get; set; }
        public decimal? CodUsuarioAsignado { get; set; }
        public decimal? CodEstadoSolicitud { get; set; }
        public string NuevoUsuarioAsignado { get; set; }
        /// <summary>
        /// Unlike PrestacionOTFiltroViewModel_TO, this FiltroLista has no initializer and is null
        /// on a new instance, so callers must assign it before adding items.
        /// </summary>
        public List<FiltroRepartoOTItem_TO> FiltroLista { get; set; }
    }

    /// <summary>
    /// The four name parts are kept separately, with no computed full name, so any display string
    /// must be built by the caller.
    /// </summary>
    public class FiltroRepartoOTItem_TO
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        public decimal CodSolicitante { get; set; }
        public string TipoSolicitante { get; set; }
        public string Solicitante { get; set; }
        public string TipoPrestacion { get; set; }
        public string TipoTramite { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
        public string UsuarioDocumento { get; set; }
        public string UsuarioSustanciacion { get; set; }
    }

    /// <summary>
    /// All four lists start empty, so they are non-null on a new instance. The type flags EsPen,
    /// EsCes, EsAux, EsCuotasPartes, EsSancionMora and EsPensionSinReferencia are independent
    /// bools, and nothing prevents more than one being true.
    /// </summary>
    public class HistoriaSalarialOTListas_TO
    {
        public decimal CodPrestacion { get; set; }
        public decimal? CodPrestacionRef { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        /// <summary>
        /// Both liquidation lists share one element type, so items can move between the REF list
        /// and the current list without conversion.
        /// </summary>
        public List<PrestacionLiquidacionDet_M_TO> ListaLiquidacionRef { get; set; } = new List<PrestacionLiquidacionDet_M_TO>();
        public List<PrestacionLiquidacionDet_M_TO> ListaLiquidacion { get; set; } = new List<PrestacionLiquidacionDet_M_TO>();
        public List<HistoriaLaboralPreViewModel_TO> HistoriaSalarialLista { get; set; } = new List<HistoriaLaboralPreViewModel_TO>();
        public List<LiqVinculacionPreDet_TO> LiqVinculacionDetLista { get; set; } = new List<LiqVinculacionPreDet_TO>();
        public bool Liquidado { get; set; }
        public string CodFactorLog { get; set; }
        public string ArchivoLog { get; set; }
        public DateTime? FechaRecurso { get; set; }
        public bool EsPen { get; set; }
        public bool EsCes { get; set; }
        public bool EsAux { get; set; }
        /// <summary>
        /// Liquidar is a string while Liquidado is a bool, and nothing ties one to the other.
        /// </summary>
        public string Liquidar { get; set; }
        public bool PuedeRecargar { get; set; }
        /// <summary>
        /// The REF dates mirror the current status, effectivity and prescription dates.
        /// Prescription and maximum payment also have separate SED and GALBEDEX variants, all
        /// nullable and none derived from another.
        /// </summary>
        public DateTime? FechaPosesionRef { get; set; }
        public DateTime? FechaStatusRef { get; set; }
        public DateTime? FechaEfectividadRef { get; set; }
        public DateTime? FechaPrescripcionRef { get; set; }
        public DateTime? FechaStatus { get; set; }
        public DateTime? FechaEfectividad { get; set; }
        public DateTime? FechaPrescripcion { get; set; }
        public DateTime? FechaPrescripcionSED { get; set; }
        public DateTime? FechaPrescripcionGALBEDEX { get; set; }
        public bool EsCuotasPartes { get; set; }
        public bool AplicaFactorManual { get; set; }
        public bool EsSancionMora { get; set; }
        public DateTime? FechaMaximaPagoSED { get; set; }
        public DateTime? FechaMaximaPagoGALBEDEX { get; set; }
        public bool EsPensionSinReferencia { get; set; }
    }

    /// <summary>
    /// CodPension is the only non-nullable member, so it reads 0 when unset, while every other
    /// value can be null.
    /// </summary>
    public class PensionadoOTDatos_TO
    {
        public string NumeroRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public string NumeroActo { get; set; }
        public DateTime? FechaActo { get; set; }
        public DateTime? FechaNotificacion { get; set; }
        public DateTime? FechaStatus { get; set; }
        /// <summary>
        /// ValorStatus and ValorMesada correspond by meaning, not by name, to VALORMESADASTATUS and
        /// VALORMESADA in PrestacionOTPen_MPE_TO.
        /// </summary>
        public decimal? ValorStatus { get; set; }
        public DateTime? FechaEfectividad { get; set; }
        public decimal? ValorMesada { get; set; }
        public decimal? IdentificadorRef { get; set; }
        public decimal? NumVinculacionRef { get; set; }
        public decimal CodPension { get; set; }

    }

    /// <summary>
    /// Valor is non-nullable, so an unassigned value reads as 0 and cannot be told apart from an
    /// explicit zero. CodFactor is a string key while CodPrestacion is numeric.
    /// </summary>
    public class FactorManualRef_M_TO
    {
        public decimal CodPrestacion { get; set; }
        public string CodFactor { get; set; }
        public string Factor { get; set; }
        public decimal Valor { get; set; }
    }
}
