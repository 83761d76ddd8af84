/*
 * Plain data shapes for prestación OT work: three request classes that share the IPrestacionOT
 * contract, rows for required documents, control switches, motives, court rulings and
 * representatives, listing rows, filter objects, and the numeric code enums for state, process
 * step, benefit type and procedure type. None of these types holds logic or validation, and the
 * only default beyond the language's own is the pre-built list in FiltroOTViewModel, so every rule
 * lives in the code that fills or reads them. Codes are carried as decimal, so moving between a
 * code and an enum member needs an explicit cast in either direction. Yes/no settings are carried
 * as strings whose allowed values are not fixed here.
 */
using System;
using System.Collections.Generic;
using static FendaNo.Modelo.PE.PrestacionOTEnum_M;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// One of three IPrestacionOT implementations; with PrestacionOTCes_MPE and PrestacionOTPen_MPE
    /// it shares, with matching types, the properties from CODPRESTACION through OBSDESISTIMIENTO
    /// plus LIQUIDAR, MENSAJEPAGO, CRONOGRAMA and VALORFOMAG, and its tail adds FECHADICTAMEN,
    /// DISMINCAPLAB, FECHAOCEVENTO, VALORGASTOS and CODCAUSAFALL, each paired with a REF-suffixed
    /// property of the same type.
    /// </summary>
    public class PrestacionOTAux_MPE : IPrestacionOT
    {
        /// <summary>
        /// Non-nullable, so a new instance reports 0 until assigned, and a null check cannot tell
        /// an unset code from a code of 0; the same holds for the other plain decimal codes here.
        /// </summary>
        public decimal CODPRESTACION { get; set; }
        public decimal CODESTADOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        /// <summary>
        /// Non-nullable DateTime, so an unassigned value reads as DateTime.MinValue rather than
        /// null, unlike the nullable FECHASOLICITUD in the listing rows further down.
        /// </summary>
        public DateTime FECHASOLICITUD { get; set; }
        public DateTime FECHAESTADO { get; set; }
        /// <summary>
        /// Nullable even though CODPRESTACION is not; the REF-suffixed properties after it each
        /// mirror an unsuffixed property of the same type.
        /// </summary>
        public decimal? CODPRESTACIONREF { get; set; }
        public string NUMERORADICADO { get; set; }
        public DateTime? FECHARADICADO { get; set; }
        public string NUMERORADICADOREF { get; set; }
        public DateTime? FECHARADICADOREF { get; set; }
        public string NUMEROACTO { get; set; }
        public DateTime? FECHAACTO { get; set; }
        public string NUMEROACTOREF { get; set; }
        public DateTime? FECHAACTOREF { get; set; }
        public DateTime? FECHANOTIFICACION { get; set; }
        public DateTime? FECHANOTIFICACIONREF { get; set; }
        public DateTime? FECHAPAGO { get; set; }
        public DateTime? FECHAPAGOREF { get; set; }
        public decimal? VALORPAGO { get; set; }
        public decimal? VALORPAGOREF { get; set; }
        public decimal? CODMOTIVO { get; set; }
        public string DESCRIPCION { get; set; }
        public string NUMCUENTA { get; set; }
        public decimal? CODBANCO { get; set; }
        /// <summary>
        /// Unlike the other COD-prefixed members, this code is a string, so comparisons against
        /// numeric codes need a conversion.
        /// </summary>
        public string CODCUENTATIPO { get; set; }
        public decimal CODSOLICITANTE { get; set; }
        public decimal CODTIPOSOLICITANTE { get; set; }
        public string EMAILSOLICITANTE { get; set; }
        public string SOLICITANTE { get; set; }
        public string EMAILALTERNO { get; set; }
        public decimal? CODCERTIFICACION { get; set; }
        public decimal? CODMOTIVODESISTIMIENTO { get; set; }
        public string OBSDESISTIMIENTO { get; set; }
        /// <summary>
        /// LIQUIDAR is a string switch; no value set is enforced here.
        /// </summary>
        public string LIQUIDAR { get; set; }
        public string MENSAJEPAGO { get; set; }
        public string CRONOGRAMA { get; set; }
        public decimal? VALORFOMAG { get; set; }
        public DateTime? FECHADICTAMEN { get; set; }
        public DateTime? FECHADICTAMENREF { get; set; }
        public decimal? DISMINCAPLAB { get; set; }
        public decimal? DISMINCAPLABREF { get; set; }
        public DateTime? FECHAOCEVENTO { get; set; }
        public DateTime? FECHAOCEVENTOREF { get; set; }
        public decimal? VALORGASTOS { get; set; }
        public decimal? VALORGASTOSREF { get; set; }
        public decimal? CODCAUSAFALL { get; set; }
        public decimal? CODCAUSAFALLREF { get; set; }
    }

    /// <summary>
    /// Second IPrestacionOT implementation; beyond the shared block it adds embargo, regime change
    /// and date-range fields, FOMAG maximum payment dates, motive and type codes, and a separate
    /// SXM radicado triple.
    /// </summary>
    public class PrestacionOTCes_MPE : IPrestacionOT
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODESTADOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public DateTime FECHASOLICITUD { get; set; }
        public DateTime FECHAESTADO { get; set; }
        public decimal? CODPRESTACIONREF { get; set; }
        public string NUMERORADICADO { get; set; }
        public DateTime? FECHARADICADO { get; set; }
        public string NUMERORADICADOREF { get; set; }
        public DateTime? FECHARADICADOREF { get; set; }
        public string NUMEROACTO { get; set; }
        public DateTime? FECHAACTO { get; set; }
        public string NUMEROACTOREF { get; set; }
        public DateTime? FECHAACTOREF { get; set; }
        public DateTime? FECHANOTIFICACION { get; set; }
        public DateTime? FECHANOTIFICACIONREF { get; set; }
        public DateTime? FECHAPAGO { get; set; }
        public DateTime? FECHAPAGOREF { get; set; }
        public decimal? VALORPAGO { get; set; }
        public decimal? VALORPAGOREF { get; set; }
        public decimal? CODMOTIVO { get; set; }
        public string DESCRIPCION { get; set; }
        public string NUMCUENTA { get; set; }
        public decimal? CODBANCO { get; set; }
        public string CODCUENTATIPO { get; set; }
        public decimal CODSOLICITANTE { get; set; }
        public decimal CODTIPOSOLICITANTE { get; set; }
        public string EMAILSOLICITANTE { get; set; }
        public string SOLICITANTE { get; set; }
        public string EMAILALTERNO { get; set; }
        public decimal? CODCERTIFICACION { get; set; }
        public decimal? CODMOTIVODESISTIMIENTO { get; set; }
        public string OBSDESISTIMIENTO { get; set; }
        /// <summary>
        /// CODPROCESOLIQFOMAG is held apart from VALORFOMAG further down; the two are independent
        /// nullable values.
        /// </summary>
        public decimal? CODPROCESOLIQFOMAG { get; set; }
        public string OBSERVACIONEMBARGO { get; set; }
        public decimal? CODMOTIVOCAMREG { get; set; }
        public decimal? CODREGIMENPARCIAL { get; set; }
        /// <summary>
        /// FECHAINICIAL/FECHAFINAL, their REF twins and RPFECHADESDE/RPFECHAHASTA form from/to
        /// pairs of independent nullable values, so either end may be set without the other and
        /// nothing orders them.
        /// </summary>
        public DateTime? FECHAINICIAL { get; set; }
        public DateTime? FECHAFINAL { get; set; }
        public DateTime? FECHAINICIALREF { get; set; }
        public DateTime? FECHAFINALREF { get; set; }
        public DateTime? RPFECHADESDE { get; set; }
        public DateTime? RPFECHAHASTA { get; set; }
        /// <summary>
        /// Day counts are nullable decimals, not integers, so fractional values are representable.
        /// </summary>
        public decimal? DIASCOTIZADOS { get; set; }
        public decimal? DIASAUS { get; set; }
        public string LIQUIDAR { get; set; }
        public string MENSAJEPAGO { get; set; }
        public string CRONOGRAMA { get; set; }
        public decimal? VALORFOMAG { get; set; }
        /// <summary>
        /// Two separate payment deadlines, one per payer name; both nullable.
        /// </summary>
        public DateTime? FECHAMAXIMOPAGOSED { get; set; }
        public DateTime? FECHAMAXIMOPAGOFOMAG { get; set; }
        public decimal? CODMOTIVOCES { get; set; }
        public decimal? CODTIPOCES { get; set; }
        /// <summary>
        /// NUMRADICADOSXM, FECHARADICADOSXM and CODPRESTACIONSXM form a third radicado/date/code
        /// set beside the main and REF ones.
        /// </summary>
        public string NUMRADICADOSXM { get; set; }
        public DateTime? FECHARADICADOSXM { get; set; }
        public decimal? CODPRESTACIONSXM { get; set; }
        /// <summary>
        /// RECLAMACIONANTERIOR is a free string; its format is not constrained here.
        /// </summary>
        public string RECLAMACIONANTERIOR { get; set; }
    }

    /// <summary>
    /// Links a document type (CODTIPODOCUMENTOPRE) to a parent benefit type, benefit type and
    /// procedure type under its own CODPRESTACIONOTCONFIG code; ESOBLIGATORIO is a string flag.
    /// </summary>
    public class PrestacionOTConfigDoc_MPE
    {
        public decimal CODPRESTACIONOTCONFIG { get; set; }
        public decimal CODTIPOPRESTACIONPADRE { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public string ESOBLIGATORIO { get; set; }
    }

    /// <summary>
    /// Holds only the benefit type and procedure type codes followed by string switches; it has no
    /// code of its own, so the pair is the only way to tell rows apart.
    /// </summary>
    public class PrestacionOTCtrl_MPE
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public string REQRADPREVPEN { get; set; }
        public string REQFONDOSPRIVADOS { get; set; }
        /// <summary>
        /// INFBANCMOSTMENSAJE and INFBANCCODMENSAJE are both strings despite the COD in the second
        /// name.
        /// </summary>
        public string INFBANCMOSTMENSAJE { get; set; }
        public string INFBANCCODMENSAJE { get; set; }
        public string REQINFOBANCARIA { get; set; }
        public string REQBENEFICIARIOS { get; set; }
        public string REQINFOFALLO { get; set; }
        public string REQMODBEN { get; set; }
        public string REQDDLPRE { get; set; }
        public string REQDDLPEN { get; set; }
        public string REQPCL { get; set; }
        public string REQMOTCES { get; set; }
    }

    /// <summary>
    /// Container for nested enums only; the using static at the top of this file lets them be named
    /// without the PrestacionOTEnum_M prefix here.
    /// </summary>
    public class PrestacionOTEnum_M
    {
        /// <summary>
        /// Values are explicit and not in declaration order: 0–16, 18–27, then 97–104 and 110–112,
        /// with no member for 17. Casting a decimal code truncates it toward zero and throws
        /// OverflowException outside the int range; a code with no member, e.g.
        /// (EnumEstadoPrestacionOT)17m, yields an unnamed value for which Enum.IsDefined is false
        /// and ToString returns "17".
        /// </summary>
        public enum EnumEstadoPrestacionOT
        {
            /// <summary>
            /// Also the enum's default, so an unassigned field of this type reads as Reversado.
            /// </summary>
            Reversado = 0,
            SolicitudIniciada = 1,
            EnValidaciónDocumental = 2,
            EnSustanciacion = 3,
            ValidaciónDocumentosDevuelta = 4,
            SolicitudSustanciacionDevuelta = 5,
            SolicitudSustanciacionRechazada = 6,
            EnLiquidacion = 7,
            EnValidaciónCuotasParte = 8,
            EnValidaciónLiquidacion = 9,
            LiquidacionAprobadaGALBEDEX = 10,
            LiquidacionDevueltaGALBEDEX = 11,
            EnRespuestaPrestacion = 12,
            ProcesoActoAdministrativo = 13,
            LiquidacionDevueltaCuotasPartes = 14,
            ValidandoActoAdministrativo = 15,
            ProcesoActoDevuelto = 16,
            /// <summary>
            /// Numbering skips 17 here.
            /// </summary>
            RecursoInterpuesto = 18,
            PasoAPensionados = 19,
            ActoAdministrativoEjecutoriado = 20,
            ProcesoActoDevueltoGALBEDEX = 21,
            SolicitudNegada = 22,
            /// <summary>
            /// Declared ahead of 24, 25, 27 and 23; since each value is explicit, reordering these
            /// lines changes nothing, while renumbering changes how stored codes map.
            /// </summary>
            ActoAdministrativoAprobado = 26,
            AprobadoParaPago = 24,
            AsignadoaCronograma = 25,
            PagoReportado = 27,
            Pagada = 23,
            /// <summary>
            /// Jump from 27 to the 97–104 block and then 110–112.
            /// </summary>
            FinalizadaVencimientoTerminos = 97,
            SolicitudRechazada = 98,
            SolicitudDesistida = 99,
            Finalizada = 100,
            EnviarRespuestaASolicitante = 101,
            PagoRechazado = 102,
            SustanciacionRechazoPago = 103,
            SustanciacionRechazoPagoActo = 104,
            DeterminacionPago = 110,
            DevueltaSustanciacion = 111,
            DevueltaLiquidacion = 112,
        }

        /// <summary>
        /// Step codes run 0–11, then 15 and 99, so codes 12–14 and 16–98 have no member.
        /// </summary>
        public enum EnumProcesoPasoOT
        {
            /// <summary>
            /// Default value of this enum as well.
            /// </summary>
            Reversado = 0,
            InicioSolicitud = 1,
            ValidacionDocumentos = 2,
            PrestacionEnEstudio = 3,
            PrestacionEnLiquidacion = 4,
            RespuestaPrestacion = 5,
            GenerandoActoAdministrativo = 6,
            ValidandoActoAdministrativo = 7,
            LiquidacionCuotasPartes = 8,
            ValidacionGALBEDEX = 9,
            AprobadoParaPago = 10,
            GestionPago = 11,
            DeterminacionPago = 15,
            Finalizada = 99,
        }

        /// <summary>
        /// Values run 1–6, 14–21, 24 and 28–32; codes 7–13, 22–23 and 25–27 have no member and cast
        /// to unnamed values.
        /// </summary>
        public enum EnumTipoPrestacionOT
        {
            Cesantias = 1,
            Pension = 2,
            Auxilio = 3,
            CesantiasDefinitiva = 4,
            CesantiasParcial = 5,
            CesantiasDefinitivaBeneficiarios = 6,
            PensionSobrevivientes = 14,
            PensionPosmorten20A = 15,
            PensionPosmorten18A = 16,
            SustitucionPensional = 17,
            PensionVejezLey100 = 18,
            PensionAnticipadaVejezInvalidezLey100 = 19,
            PensionInvalidezLey91 = 20,
            PensionInvalidezLey100 = 21,
            IndemnizacionSustitutivaInvalidezLey100 = 24,
            AuxilioFunerario = 28,
            SeguroPorMuerte = 29,
            IndemnizacionAccidenteTrabajo = 30,
            IndemnizaciónEnfermedadProfesional = 31,
            PagoMesadaHerederos = 32,
        }

        /// <summary>
        /// Codes 1–4 and 6 only; 5 has no member.
        /// </summary>
        public enum EnumTipoTramiteOT
        {
            Fallo = 1,
            AjusteCesantia = 2,
            Reliquidacion = 3,
            SancionMora = 4,
            Ajuste = 6,
        }
    }

    /// <summary>
    /// Court ruling attached to a prestación through CODPRESTACION; only FECHAEJECUTORIA among the
    /// dates is non-nullable, and the DEMTE-suffixed fields hold a person's document type, four
    /// name parts and document number.
    /// </summary>
    public class PrestacionOTFallo_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODTIPOFALLO { get; set; }
        public string JUZGADO { get; set; }
        public string NUMPROCESO { get; set; }
        public DateTime FECHAEJECUTORIA { get; set; }
        public decimal? CODTIPODOCUMENTODEMTE { get; set; }
        public string NOMBRE1DEMTE { get; set; }
        public string NOMBRE2DEMTE { get; set; }
        public string APELLIDO1DEMTE { get; set; }
        public string APELLIDO2DEMTE { get; set; }
        public string NUMDOCUMENTODEMTE { get; set; }
        public DateTime? FECHACUMPLIMIENTO { get; set; }
        public DateTime? FECHAMANDAMIENTO { get; set; }
        public decimal? CODINSTANCIA { get; set; }
        public DateTime? FECHAINSTANCIA { get; set; }
        /// <summary>
        /// APLICAVALORCOSTAS is a string flag; no value set is enforced here.
        /// </summary>
        public string APLICAVALORCOSTAS { get; set; }
    }

    /// <summary>
    /// Listing row; 26 of its 35 properties have a PascalCase counterpart of the same type in
    /// FiltroOTItem, e.g. CONSULTA_RNEC to ConsultaRNEC. CODCONEXION is a string here but a decimal
    /// in PrestacionOTGest_MVPE, and FECHAESTADO is nullable here but not there, so values copied
    /// between the two need conversion.
    /// </summary>
    public class PrestacionOTFOMAG_VPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string EMPLEADO { get; set; }
        public decimal CODTIPOSOLICITANTE { get; set; }
        public decimal CODSOLICITANTE { get; set; }
        public string SOLICITANTE { get; set; }
        public string TIPOSOLICITANTE { get; set; }
        public string PRESTACION { get; set; }
        public string TIPOPRESTACION { get; set; }
        public decimal CODTIPOPRESTACIONPADRE { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public string TIPOTRAMITE { get; set; }
        public decimal CODESTADOPRESTACION { get; set; }
        public DateTime? FECHASOLICITUD { get; set; }
        public string ESTADO { get; set; }
        public DateTime? FECHAESTADO { get; set; }
        /// <summary>
        /// String here, decimal in PrestacionOTGest_MVPE; a non-numeric value cannot be carried
        /// across.
        /// </summary>
        public string CODCONEXION { get; set; }
        public string TERMINOS { get; set; }
        public DateTime? FECHARADICADO { get; set; }
        public string NUMERORADICADO { get; set; }
        public string USUARIO { get; set; }
        public decimal? ORDENFOMAG { get; set; }
        public decimal? CODENTIDAD { get; set; }
        public string ENTIDAD { get; set; }
        public string MENSAJEPAGO { get; set; }
        public decimal? VALORPAGO { get; set; }
        public string CRONOGRAMA { get; set; }
        public string ESTADONOTIFICACION { get; set; }
        public string ACTOFLUJO { get; set; }
        public string CONSULTA_RNEC { get; set; }
        public decimal? CODESTADODOC_RNEC { get; set; }
        public DateTime? FECHA_RNEC { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public decimal? CODPRESTACIONREF { get; set; }
    }

    /// <summary>
    /// Pairs one listing row with a nullable prestación code; both are null on a new instance.
    /// </summary>
    public class FiltroPensionOTReverso
    {
        public PrestacionOTFOMAG_VPE PrestacionPensionOT { get; set; }
        public decimal? CodPrestacionReversar { get; set; }
    }

    /// <summary>
    /// Second listing row shape; it has both CODTERMINOS and TERMINOS, and its FECHAESTADO,
    /// ORDENTRAMITE and CODCONEXION are non-nullable, so an unset value reads as DateTime.MinValue
    /// or 0.
    /// </summary>
    public class PrestacionOTGest_MVPE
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
    /// A motive code and text scoped by parent benefit type, benefit type and procedure type, so
    /// the same CODMOTIVO can appear under several scopes.
    /// </summary>
    public class PrestacionOTMotivo_VPE
    {
        public decimal CODMOTIVO { get; set; }
        public string MOTIVO { get; set; }
        public decimal CODTIPOPRESTACIONPADRE { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
    }

    /// <summary>
    /// Third IPrestacionOT implementation; between CODCUENTATIPO and CODSOLICITANTE it inserts
    /// pension dates and mesada values, and after the shared block it adds day counts, capacity
    /// percentages, cuota parte fields and REF twins grouped at the end rather than beside their
    /// originals.
    /// </summary>
    public class PrestacionOTPen_MPE : IPrestacionOT
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODESTADOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public DateTime FECHASOLICITUD { get; set; }
        public DateTime FECHAESTADO { get; set; }
        public decimal? CODPRESTACIONREF { get; set; }
        public string NUMERORADICADO { get; set; }
        public DateTime? FECHARADICADO { get; set; }
        public string NUMERORADICADOREF { get; set; }
        public DateTime? FECHARADICADOREF { get; set; }
        public string NUMEROACTO { get; set; }
        public DateTime? FECHAACTO { get; set; }
        public string NUMEROACTOREF { get; set; }
        public DateTime? FECHAACTOREF { get; set; }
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
        /// <summary>
        /// FECHAPENSIONADO through FECHAEFECTIVIDAD are all nullable; their REF twins appear near
        /// the bottom of the class.
        /// </summary>
        public DateTime? FECHAPENSIONADO { get; set; }
        public decimal? VALORMESADA { get; set; }
        public decimal? VALORMESADASTATUS { get; set; }
        public DateTime? FECHASTATUS { get; set; }
        public DateTime? FECHAEFECTIVIDAD { get; set; }
        public decimal CODSOLICITANTE { get; set; }
        public decimal CODTIPOSOLICITANTE { get; set; }
        public string EMAILSOLICITANTE { get; set; }
        public string SOLICITANTE { get; set; }
        public string EMAILALTERNO { get; set; }
        public decimal? CODCERTIFICACION { get; set; }
        /// <summary>
        /// FECHARESOLUCIONREF and NUMRESOLUCIONREF have no unsuffixed twin in this class.
        /// </summary>
        public DateTime? FECHARESOLUCIONREF { get; set; }
        public string NUMRESOLUCIONREF { get; set; }
        public decimal? CODMOTIVODESISTIMIENTO { get; set; }
        public string OBSDESISTIMIENTO { get; set; }
        public decimal? DIASCOTIZADOS { get; set; }
        public decimal? DIASAUS { get; set; }
        /// <summary>
        /// Partial and total day counts are stored separately; no total is derived here from the
        /// parts.
        /// </summary>
        public decimal? TOTALDIASPRIVADOS { get; set; }
        public decimal? DIASCOTIZADOSTOTAL { get; set; }
        public decimal? DIASAUSTOTAL { get; set; }
        public decimal? PORCENTAJECAPACIDADLABORAL { get; set; }
        public string LIQUIDAR { get; set; }
        public string MENSAJEPAGO { get; set; }
        public string CRONOGRAMA { get; set; }
        public decimal? DIASARETIROTOTAL { get; set; }
        public decimal? IDENTIFICADOREF { get; set; }
        /// <summary>
        /// ESCUOTAPARTE is a string flag; the CP-prefixed file name, stored name and path below are
        /// three independent strings.
        /// </summary>
        public string ESCUOTAPARTE { get; set; }
        public string OBSCUOTAPARTE { get; set; }
        public decimal? CODPETICIONCP { get; set; }
        public decimal? VALORFOMAG { get; set; }
        public string REFERENCIA { get; set; }
        public decimal? NUMVINCULACIONREF { get; set; }
        public string CPNOMARCHIVOORIGINAL { get; set; }
        public string CPNOMBREARCHIVO { get; set; }
        public string CPRUTA { get; set; }
        public DateTime? FECHAESTRUCTURACION { get; set; }
        public DateTime? FECHADICTAMEN { get; set; }
        public DateTime? FECHAFALLECIMIENTO { get; set; }
        /// <summary>
        /// Pairs with PORCENTAJECAPACIDADLABORAL even though the name is shortened.
        /// </summary>
        public decimal? PORCENTAJECAPACIDADLABREF { get; set; }
        public DateTime? FECHADICTAMENREF { get; set; }
        public DateTime? FECHAESTRUCTURACIONREF { get; set; }
        public DateTime? FECHAPRESCRIPCIONOT { get; set; }
        public decimal? VALORMESADAREF { get; set; }
        public decimal? VALORMESADASTATUSREF { get; set; }
        public DateTime? FECHAPRESCRIPCIONREF { get; set; }
        public DateTime? FECHAEFECTIVIDADREF { get; set; }
        public DateTime? FECHASTATUSREF { get; set; }
    }

    /// <summary>
    /// Representative data tied to a prestación only through CODPRESTACION, with no code of its
    /// own; ESAPODERADO is a string flag.
    /// </summary>
    public class PrestacionOTRepresenta_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public decimal? CODTIPODOCUMENTO { get; set; }
        public decimal? CODPARENTESCO { get; set; }
        public string NUMTARJETAPROFESIONAL { get; set; }
        public string TELEFONO { get; set; }
        public string MOVIL { get; set; }
        public string EMAIL { get; set; }
        public string ESAPODERADO { get; set; }
    }

    /// <summary>
    /// Every criterion is nullable or a string, so a new instance starts with all of them unset.
    /// </summary>
    public class FiltroOTViewModel
    {
        public decimal? CodEntidad { get; set; }

        public string Entidad { get; set; }

        public decimal? CodSolicitante { get; set; }

        public decimal? CodEmpleado { get; set; }

        public DateTime? FechaIniSolicitud { get; set; }

        public DateTime? FechaFinSolicitud { get; set; }

        public decimal? CodTipoPrestacionPadre { get; set; }

        public decimal? CodTipoPrestacion { get; set; }

        public decimal? CodTipoTramite { get; set; }

        public decimal? CodTipoSolicitante { get; set; }

        public decimal? CodEstadoPrestacion { get; set; }

        public decimal? CodAlertaTerminos { get; set; }

        /// <summary>
        /// TipoConsulta is a free string; the values it may take are not constrained here.
        /// </summary>
        public string TipoConsulta { get; set; }

        public string Usuario { get; set; }

        /// <summary>
        /// Kept apart from Usuario; both are plain strings with no link between them.
        /// </summary>
        public string UsuarioApi { get; set; }

        /// <summary>
        /// Starts as an empty list, so a new instance never holds null here, though the public
        /// setter still accepts null.
        /// </summary>
        public List<FiltroOTItem> FiltroLista { get; set; } = new List<FiltroOTItem>();
    }

    /// <summary>
    /// Result row; most codes are non-nullable and default to 0, so assigning from the nullable
    /// codes in the request classes, e.g. CODCERTIFICACION, needs an explicit fallback.
    /// </summary>
    public class FiltroOTItem
    {
        public decimal CodPrestacion { get; set; }

        public decimal CodEmpleado { get; set; }

        public decimal CodTipoPrestacion { get; set; }

        public string TipoPrestacion { get; set; }

        /// <summary>
        /// Non-nullable here but decimal? in the IPrestacionOT classes.
        /// </summary>
        public decimal CodCertificacion { get; set; }

        public string Empleado { get; set; }

        public decimal CodSolicitante { get; set; }

        public string Solicitante { get; set; }

        public string TipoSolicitante { get; set; }

        public string Prestacion { get; set; }

        public decimal CodTipoTramite { get; set; }

        public string TipoTramite { get; set; }

        public string Observaciones { get; set; }

        public DateTime? FechaSolicitud { get; set; }

        public DateTime? FechaVencida { get; set; }

        public DateTime? FechaRespuesta { get; set; }

        public string Estado { get; set; }

        public DateTime? FechaEstado { get; set; }

        public string Terminos { get; set; }

        public decimal CodEstadoPrestacion { get; set; }

        /// <summary>
        /// Both orders are nullable, while ORDENTRAMITE in PrestacionOTGest_MVPE is not.
        /// </summary>
        public decimal? OrdenEstado { get; set; }

        public decimal? OrdenTramite { get; set; }

        public string Usuario { get; set; }

        public string NumeroRadicado { get; set; }

        /// <summary>
        /// SemanasCotizadas is a non-nullable decimal, so it reads as 0 when unset.
        /// </summary>
        public decimal SemanasCotizadas { get; set; }

        public DateTime? FechaRadicado { get; set; }

        public decimal? CodEntidad { get; set; }

        public string Entidad { get; set; }

        public string EstadoNotificacion { get; set; }

        public string ActoFlujo { get; set; }

        public string ConsultaRNEC { get; set; }

        public decimal? CodEstadoDocRNEC { get; set; }

        public decimal CodTipoDocumento { get; set; }

        /// <summary>
        /// Same name and type as the code in FiltroPensionOTReverso.
        /// </summary>
        public decimal? CodPrestacionReversar { get; set; }
    }
}
