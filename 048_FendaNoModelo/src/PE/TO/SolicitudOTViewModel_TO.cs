/*
 * Form model for an OT prestación request and its supporting records. SolicitudOTViewModel_TO is
 * the main container: process, prestación and type codes, radicado, act and payment data, bank and
 * representative details, bool flags for the kind of prestación, and four nested objects,
 * DatosEmpleado, Pension, Fallo and CtrlOT, which its constructor creates up front. The other
 * types are small records: criteria per document and FASE, each prestación document's CUMPLE value
 * per criterion, a document row with its criteria list, and code-and-text rows for motives and
 * instance types.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class SolicitudOTViewModel_TO
    {
        /// <summary>
        /// Creating the four nested objects here lets callers read or set nested members on a new
        /// instance without a null check; they become null only if a caller assigns null.
        /// </summary>
        public SolicitudOTViewModel_TO()
        {
            this.DatosEmpleado = new DatosEmpleadoOT_TO();
            this.Pension = new PensionOT_TO();
            this.Fallo = new FalloOT_TO();
            this.CtrlOT = new PrestacionOTCtrl_MPE();
        }

        public decimal CodProcesoPrestacion { get; set; }

        public decimal CodPrestacion { get; set; }

        /// <summary>
        /// CodPrestacionRef is nullable, unlike CodPrestacion, so a request with no referenced
        /// prestación reads null rather than 0.
        /// </summary>
        public decimal? CodPrestacionRef { get; set; }

        public decimal CodEstadoPrestacion { get; set; }

        public decimal CodTipoTramite { get; set; }

        public decimal CodTipoPrestacion { get; set; }

        public decimal CodTipoPrestacionPadre { get; set; }

        public string TipoTramite { get; set; }

        /// <summary>
        /// FechaSolicitud is text, while FechaDeceso and the radicado, act, notification and
        /// payment dates below are nullable DateTime values.
        /// </summary>
        public string FechaSolicitud { get; set; }

        public DateTime? FechaDeceso { get; set; }

        public bool EsEditar { get; set; }

        public bool EsOrdenValido { get; set; }

        /// <summary>
        /// Each consent pairs a bool with a text field: CertificaInformacion with CertificaTexto,
        /// and AutorizaNotificacion with AutorizaTexto.
        /// </summary>
        public bool CertificaInformacion { get; set; }

        public string CertificaTexto { get; set; }

        public bool AutorizaNotificacion { get; set; }

        public string AutorizaTexto { get; set; }


        public string EmailAlterno { get; set; }

        public bool EsUsuarioExt { get; set; }

        public decimal CodMotivo { get; set; }

        public string Observacion { get; set; }


        /// <summary>
        /// The radicado, act, notification and payment dates and ValorPagado are all nullable, so
        /// any of them left unset reads null.
        /// </summary>
        public string NumRadicado { get; set; }

        public DateTime? FechaRadicado { get; set; }

        public string NumActo { get; set; }

        public DateTime? FechaActo { get; set; }

        public DateTime? FechaNotificacion { get; set; }

        public DateTime? FechaPago { get; set; }

        public decimal? ValorPagado { get; set; }


        /// <summary>
        /// Fallo has its own NumProceso and FechaEjecutoria; these top-level properties are
        /// separate, and nothing in this class keeps the two in step. FechaEjecutoria here is
        /// non-nullable, so it reads DateTime.MinValue when unset.
        /// </summary>
        public string NumeroProceso { get; set; }

        public DateTime FechaEjecutoria { get; set; }

        public string Descripcion { get; set; }


        /// <summary>
        /// CodBanco is nullable and CodCuentaTipo is a string code, so an empty bank section reads
        /// null rather than 0.
        /// </summary>
        public string NumCuenta { get; set; }

        public decimal? CodBanco { get; set; }

        public string CodCuentaTipo { get; set; }


        /// <summary>
        /// The Represent fields below hold one representative's document, names, card number,
        /// relationship code and contacts; EsApoderado is a separate bool and nothing in this class
        /// ties the two together.
        /// </summary>
        public bool EsApoderado { get; set; }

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
        /// <summary>
        /// Each of these bools marks one kind of prestación; they are independent properties, so
        /// nothing here stops more than one from being true at once.
        /// </summary>
        public bool EsPension { get; set; }

        public bool EsAuxilio { get; set; }

        public bool EsCesantias { get; set; }

        public bool EsFallo { get; set; }
        public bool EsAjuste { get; set; }

        public bool EsReliquidacion { get; set; }

        public bool EsAjusteCesantia { get; set; }

        /// <summary>
        /// Unlike every other bool in this class, ActivoFechaFallecimiento starts true on a new
        /// instance; the rest start false.
        /// </summary>
        public bool ActivoFechaFallecimiento { get; set; } = true;

        /// <summary>
        /// Liquidar, TipoPre and Suspendido are strings, not bools.
        /// </summary>
        public string Liquidar { get; set; }

        public decimal NumVinculacionRef { get; set; }

        public string TipoPre { get; set; }

        /// <summary>
        /// CodTipoPrestacionHomologo and CodTipoPrestacionHomologoPensionado are non-nullable
        /// decimals that read 0 when unset.
        /// </summary>
        public decimal CodTipoPrestacionHomologo { get; set; }


        public decimal CodTipoPrestacionHomologoPensionado { get; set; }

        public string Suspendido { get; set; }

        /// <summary>
        /// HabilitarTodasLasOpciones, HabilitarOtrosDocumentos and MostrarOtrosDocumentos are
        /// independent bools, all false on a new instance.
        /// </summary>
        public bool HabilitarTodasLasOpciones { get; set; }

        public bool HabilitarOtrosDocumentos { get; set; }

        public bool MostrarOtrosDocumentos { get; set; }

        public DatosEmpleadoOT_TO DatosEmpleado { get; set; }

        public PensionOT_TO Pension { get; set; }

        public FalloOT_TO Fallo { get; set; }

        public PrestacionOTCtrl_MPE CtrlOT { get; set; }

        /// <summary>
        /// The cesantía and régimen fields are all optional: the codes and the
        /// RegimenParcialFechaDesde and RegimenParcialFechaHasta dates are nullable, and
        /// CodHabilitaRegimenParcial is a string rather than a bool.
        /// </summary>
        public decimal? CodTipoCesantia { get; set; }

        public decimal? CodMotivoCesantia { get; set; }

        public decimal? CodMotivoCambioRegimen { get; set; }

        public decimal? CodRegimenParcial { get;set; }

        public DateTime? RegimenParcialFechaDesde { get; set; }

        public DateTime? RegimenParcialFechaHasta { get; set; }

        public string CodHabilitaRegimenParcial { get; set; }

        /// <summary>
        /// MensajeConfirmacion has no default and stays null until set.
        /// </summary>
        public string MensajeConfirmacion { get; set; }
    }


    /// <summary>
    /// Fallo details attached to a request. FechaEjecutoria, FechaCumplimiento and FechaMandamiento
    /// are non-nullable and read DateTime.MinValue when unset, while FechaInstancia, CodInstancia
    /// and CodTipoDocumentoDemte are nullable; CodTipoFallo reads 0 when unset.
    /// </summary>
    public class FalloOT_TO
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

        /// <summary>
        /// AplicaValorCostas is false unless set.
        /// </summary>
        public bool AplicaValorCostas { get; set; }
    }

    /// <summary>
    /// Pension data for a request. Eight values have a REF counterpart (percentage, dictamen,
    /// estructuración, status, efectividad and prescripción dates, and the two mesada values), so
    /// both can be held side by side. Every date and number is nullable, and EsInvalidez and
    /// EsFallecimiento are the only bools.
    /// </summary>
    public class PensionOT_TO 
    {
        public DateTime? FECHAPENSIONADO { get; set; }
        public DateTime? FECHARESOLUCION { get; set; }
        public string NUMRESOLUCION { get; set; }
        public bool EsInvalidez { get; set; }
        public bool EsFallecimiento { get; set; }
        public DateTime? FECHAESTRUCTURACION { get; set; }
        public DateTime? FECHAFALLECIMIENTO { get; set; }
        /// <summary>
        /// The percentage is held twice, as text in TxtPorcentajeCapacidadLaboral and as a nullable
        /// decimal; nothing here converts one into the other.
        /// </summary>
        public string TxtPorcentajeCapacidadLaboral { get; set; }
        public decimal? PorcentajeCapacidadLaboral { get; set; }
        public DateTime? FECHADICTAMEN { get; set; }
        public decimal? PorcentajeCapacidadLaboralRef { get; set; }
        public DateTime? FECHADICTAMENREF { get; set; }
        public DateTime? FECHAESTRUCTURACIONREF { get; set; }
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
    }


    /// <summary>
    /// Links one CODCRITERIODOCUMENTO to one CODPRESTACIONOTCONFIG in one FASE, all as decimals.
    /// </summary>
    public class CriterioDocOT_MPE_TO
    {
        public decimal CODPRESTACIONOTCONFIG { get; set; }
        public decimal CODCRITERIODOCUMENTO { get; set; }
        public decimal FASE { get; set; }
    }

    /// <summary>
    /// For one prestación, document type, criterion and FASE, holds a CUMPLE value as a string
    /// rather than a bool.
    /// </summary>
    public class PresDocOTCriterio_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public decimal CODCRITERIODOCUMENTO { get; set; }
        public string CUMPLE { get; set; }
        public decimal FASE { get; set; }
    }

    /// <summary>
    /// Code and text of a criterion with a Cumple value, also a string.
    /// </summary>
    public class CriterioDocOT_M_TO
    {
        public decimal CodCriterioDocumento { get; set; }

        public string CriterioDocumento { get; set; }

        public string Cumple { get; set; }
    }

    /// <summary>
    /// One document row of a prestación, with string EsObligatorio and EsValido flags, a decimal
    /// Existe, the FASE name and its criteria.
    /// </summary>
    public class PrestacionDocumentoOT_TO
    {
        public decimal CodPrestacion { get; set; }

        public decimal CodEstadoPrestacion { get; set; }

        public decimal CodTipoDocumento { get; set; }

        public string TipoDocumento { get; set; }

        public string EsObligatorio { get; set; }

        public string NombreOriginal { get; set; }

        public string Ruta { get; set; }

        public string EsValido { get; set; }

        public decimal Existe { get; set; }

        public string Observaciones { get; set; }

        public string NombreFase { get; set; }

        /// <summary>
        /// Criterios has no initializer, so it is null on a new instance until a caller assigns a
        /// list.
        /// </summary>
        public List<CriterioDocOT_M_TO>  Criterios { get; set; }
    }


    /// <summary>
    /// A motive row carrying its code, text and the parent type, type and trámite codes it belongs
    /// to.
    /// </summary>
    public class PrestacionOTMotivo_VPE_TO
    {
        public decimal CODMOTIVO { get; set; }
        public string MOTIVO { get; set; }
        public decimal CODTIPOPRESTACIONPADRE { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
    }

    /// <summary>
    /// Code and text pair for TIPOINSTANCIA.
    /// </summary>
    public class TipoInstanciaOT_MPE_TO
    {
        public decimal CODTIPOINSTANCIA { get; set; }
        public string TIPOINSTANCIA { get; set; }
    }
}
