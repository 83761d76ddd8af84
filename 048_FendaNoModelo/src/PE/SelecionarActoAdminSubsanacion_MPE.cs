/*
 * Holds the OT counterparts of the pension API contracts: request and response pairs for acts,
 * consolidated salary history, reparto filters, user assignment and act notifications. It also
 * holds OT rows for beneficiaries, sanction reliquidation, Fallo data and factors. Several pairs
 * reuse the pension element types HistoriaSalConsolidadaViewModel, PEFiltroReparto and
 * PEFiltroRepartoItem. Assignment here takes one case code, where the pension side takes a list.
 * No type has behaviour, and every reference property is null until assigned.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public  class SeleccionarOTActoResponse
    {
        public PresOTActo_MPE Modelo { get; set; }
    }
    public class ObtenerModeloHistoriaSalConsolidadaOTRequest
    {
        public decimal CodPrestacion { get; set; }
    }
    public class ObtenerModeloHistoriaSalConsolidadaOTResponse
    {
        public HistoriaSalConsolidadaViewModel Modelo { get; set; }
    }
    public class CargarFiltroRepartoOTRequest
    {
        /// <summary>
        /// Same PEFiltroReparto type as CargarFiltroRepartoPensionRequest, so one filter object can
        /// fill either request.
        /// </summary>
        public PEFiltroReparto PresOTRepartoFiltro { get; set; }
    }
    public class CargarFiltroRepartoOTResponse
    {
        public List<PEFiltroRepartoItem> Lista { get; set; }
    }
    public class ActualizarUsuarioAsignadoOTRequest
    {
        /// <summary>
        /// Single case code, unlike the pension version's CodPrestacionLista.
        /// </summary>
        public decimal CodPrestacion { get; set; }
        public string UsuarioAsignado { get; set; }
    }
    public class ActualizarUsuarioAsignadoOTResponse
    {
        /// <summary>
        /// Nullable single value, so a response without a result holds null rather than 0.
        /// </summary>
        public decimal? Valor { get; set; }
    }
    public class ObtenerNotificacionActoOTRequest
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodActo { get; set; }

    }

    public class ObtenerNotificacionActoOTResponse
    {
        public ActoNotificaPresOT_MPE Modelo { get; set; }

    }

    #region MODELOS VISTA OT

    /// <summary>
    /// Seven fields have a Ref twin of the same type: PorcentajePago, Parentesco,
    /// PorcentajeInvalidez, RpteNombreCompleto, Suspendido, UltimaInconsistencia and
    /// NotieneDerecho. Nothing here copies or compares the two sets. Edad is stored, not computed
    /// from FechaNacimiento, so the two can disagree.
    /// </summary>
    public class PrestacionOTBeneficiario_L
    {
        public decimal CodPensionBeneficiario { get; set; }
        public string TipoDocumento { get; set; }
        public string NumDocumento { get; set; }
        public string NombreCompleto { get; set; }
        public DateTime? FechaNacimiento { get; set; }
        public string Parentesco { get; set; }
        public decimal? CodBanco { get; set; }
        public string Banco { get; set; }
        public string CuentaTipo { get; set; }
        public string NumeroCuenta { get; set; }
        public decimal? PorcentajePago { get; set; }
        public string NotieneDerecho { get; set; }
        public decimal? Edad { get; set; }
        public decimal? PorcentajeInvalidez { get; set; }
        public string RpteNombreCompleto { get; set; }
        public string RpteTipoDocumento { get; set; }
        public string RpteNumeroDocumento { get; set; }
        public string EsPrevio { get; set; }
        public string ConsultaRNEC { get; set; }
        public decimal? CodEstadoDocRNEC { get; set; }
        public string Suspendido { get; set; }
        public string UltimaInconsistencia { get; set; }
        //referenciados
        public decimal? PorcentajePagoRef { get; set; }
        public string ParentescoRef { get; set; }
        public decimal? PorcentajeInvalidezRef { get; set; }
        public string RpteNombreCompletoRef { get; set; }
        public string SuspendidoRef { get; set; }
        public string UltimaInconsistenciaRef { get; set; }
        public string NotieneDerechoRef { get; set; }
    }
    public class PrestacionOTSancionMora_M
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEntidad { get; set; }
        public DateTime? NuevaFechaPagoGALBEDEX { get; set; }
        /// <summary>
        /// The current liquidation is a PrestacionLiquidacion_MPE and the previous one a
        /// PreLiquidacion_H_MPE, while both detail lists share PrestacionLiquidacionDet_MPE. The
        /// lists are null until assigned.
        /// </summary>
        public PrestacionLiquidacion_MPE PrestacionLiquidacionActual { get; set; }
        public List<PrestacionLiquidacionDet_MPE> PrestacionLiquidacionDetListaActual { get; set; }
        public PreLiquidacion_H_MPE PrestacionLiquidacionAnterior { get; set; }
        public List<PrestacionLiquidacionDet_MPE> PrestacionLiquidacionDetListaAnterior { get; set; }
        /// <summary>
        /// Plain bool, so it is false unless set.
        /// </summary>
        public bool PuedeReliquidar { get; set; }
        public ProcesoLiqGalbedex_M ProcesoLiqGalbedex { get; set; }
    }
    public class PrestacionOTFallo_M
    {
        /// <summary>
        /// Wraps the PrestacionOTFallo_MPE record with three display strings. Nothing here keeps
        /// those strings in step with the record.
        /// </summary>
        public PrestacionOTFallo_MPE PrestacionOTFallo { get; set; }
        public string TIPODOCUMENTODEMTE { get; set; }
        public string TIPOFALLO { get; set; }
        public string INSTANCIA { get; set; }
    }
    /// <summary>
    /// Same three fields as ProcesoLiqSXM_M but a distinct type, so values must be copied field by
    /// field between them.
    /// </summary>
    public class ProcesoLiqGalbedex_M
    {
        public decimal CodProceso { get; set; }
        public string Estado { get; set; }
        public string EstadoDescripcion { get; set; }
    }
    public class PensionadoOTDatos
    {
        public string NumeroRadicado { get; set; }
        public string NumeroActo { get; set; }
    }
    /// <summary>
    /// Same four fields as LiquidacionSXMViewModel, without CodTercero and Tercero.
    /// </summary>
    public class FactorManualRef_M
    {
        public decimal CodPrestacion { get; set; }
        public string CodFactor { get; set; }
        public string Factor { get; set; }
        public decimal Valor { get; set; }
    }
    #endregion
}
