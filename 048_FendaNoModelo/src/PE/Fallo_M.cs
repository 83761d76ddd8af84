/*
 * Models one case as three classes. Fallo_M is the full editable record, FalloInfo_M is a shorter
 * header, and FalloLiquidacionViewModel holds the liquidation figures embedded in Fallo_M. Fallo_M
 * also nests document entries, escalation items and Anticipo records. EditarFalloViewModel and
 * LiquidarFalloViewModel carry a Fallo_M and a FalloInfo_M side by side. Most dates and amounts
 * are nullable so that an unfilled step stays null; the key and state codes are not.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class Fallo_M
    {
        /// <summary>
        /// CodPrestacion is the non-nullable key. CodPrestacionRef below is nullable here, while
        /// EditarFalloViewModel and LiquidarFalloViewModel hold it as a plain decimal, so a null
        /// must be resolved before copying it there.
        /// </summary>
        public decimal CodPrestacion { get; set; }

        public string NombreDemandante { get; set; }

        public string NumeroDocDemandante { get; set; }

        public string ConsecutivoLegis { get; set; }

        public string RadicadoExpediente { get; set; }

        public string AbogadoAsignado { get; set; }

        public string TipoSubCategoria { get; set; }

        public string Zona { get; set; }

        public string Resolucion { get; set; }

        public DateTime? FechaResolucion { get; set; }

        public string ApoderadoDemandante { get; set; }

        public string EstadoLegis { get; set; }

        /// <summary>
        /// The numeric state code sits next to its EstadoFallo text; these are separate properties,
        /// and nothing here keeps them in step.
        /// </summary>
        public decimal CodEstadoFallo { get; set; }

        public string EstadoFallo { get; set; }

        public string ObservacionesGalbedex { get; set; }

        public string ObservacionesUDJ { get; set; }

        public string Observaciones { get; set; }

        /// <summary>
        /// DiasMora and ValorMora also exist in the nested FalloLiquidacionViewModel, so one
        /// Fallo_M can hold each of these values twice, with nothing to keep the copies equal.
        /// </summary>
        public decimal? ValorMora { get; set; }

        public string NumeroRadicado { get; set; }

        public DateTime? FechaAsigLegis { get; set; }

        public DateTime? FechaAsigGalbedex { get; set; }

        public DateTime? FechaEjecutoria { get; set; }

        public DateTime? FechaSolicitudCumplimiento { get; set; }

        public DateTime? FechaPagoGalbedex { get; set; }

        public DateTime? FechaRadicado { get; set; }

        public DateTime? FechaCreacion { get; set; }

        public string NumeroDocApoderado { get; set; }

        public string NumeroTarProApoderado { get; set; }

        public DateTime? FechaDeEfectos { get; set; }

        public string Despachojudicial { get; set; }

        public DateTime? FechaFalloInstancia1 { get; set; }

        public DateTime? FechaFalloInstancia2 { get; set; }

        public DateTime? FechaCumplimientoSentencia { get; set; }

        public DateTime? FechaMandamientoPago { get; set; }

        public DateTime? FechaSetenciaUltima { get; set; }

        public DateTime? FechaNotificacionAuto { get; set; }

        public decimal? ValorPagoAsignadoXJuez { get; set; }

        public DateTime? FechaPrescripcionXJuez { get; set; }

        public string TipoCaso { get; set; }

        public string TipoCasoCategoria { get; set; }

        public string Usuario { get; set; }

        public string SubTipoPrestacion { get; set; }

        public string RolGalbedex { get; set; }

        public string NumeroProceso { get; set; }

        public DateTime? FechaRadicadoProceso { get; set; }

        public decimal? DiasMora { get; set; }

        /// <summary>
        /// This list is not initialized, unlike the three lists below it, so it is null until
        /// assigned and must be checked before iterating.
        /// </summary>
        public List<DocumentoFallo> Documentos { get; set; }

        /// <summary>
        /// FaseActual is a non-nullable enum, so a new Fallo_M starts at whatever FasesEnum value
        /// is zero.
        /// </summary>
        public FasesEnum FaseActual { get; set; }

        public decimal? CodPrestacionRef { get; set; }

        public DateTime? FechaIndexacion { get; set; }

        public decimal? CodTipoInteres { get; set; }

        public DateTime? FechaAdmision { get; set; }

        public DateTime? FechaPagoLimInteres { get; set; }

        public decimal? CodTipoIndexacion { get; set; }

        public DateTime? FechaPagoJuez { get; set; }

        public DateTime? FechaIniSancionMoraGalbedex { get; set; }

        public DateTime? FechaIniSancionMoraJuez { get; set; }

        /// <summary>
        /// LiquidacionFalloReq also carries TipoValorCosta, ValorCostas and TieneCostas. There,
        /// TieneCostas is non-nullable, so a null here needs a number before a request is built
        /// from it.
        /// </summary>
        public string TipoValorCosta { get; set; }

        public decimal? ValorCosta { get; set; }

        /// <summary>
        /// TieneCostas is a nullable number, not a bool.
        /// </summary>
        public decimal? TieneCostas { get; set; }

        /// <summary>
        /// These three start non-null, so a fresh Fallo_M can be read and bound without null checks
        /// unless a caller sets them to null.
        /// </summary>
        public List<EditarEscalamientoViewModel> Escalamiento { get; set; } = new List<EditarEscalamientoViewModel>();

        public List<Anticipo> ListaCesantias { get; set; } = new List<Anticipo>();

        public FalloLiquidacionViewModel FalloLiquidacion { get; set; } = new FalloLiquidacionViewModel();

    }

    /// <summary>
    /// FechaCreacion is a non-nullable DateTime here but nullable in Fallo_M, so copying it from
    /// Fallo_M needs a value for the null case.
    /// </summary>
    public class FalloInfo_M
    {
        public decimal CodPrestacion { get; set; }

        public decimal? CodEmpleado { get; set; }

        public string NombreDemandante { get; set; }

        public string NumeroDocumentoDemandante { get; set; }

        /// <summary>
        /// Nombres and Apellidos are kept apart from NombreDemandante, and nothing here derives one
        /// from the other.
        /// </summary>
        public string Nombres { get; set; }

        public string Apellidos { get; set; }

        public string Prestacion { get; set; }

        public decimal? AsignacionSalarial { get; set; }

        public DateTime FechaCreacion { get; set; }

        public DateTime? FechaRadicado { get; set; }

        public string EstadoFallo { get; set; }

        public string NumeroRadicado { get; set; }
    }

    public class FalloLiquidacionViewModel
    {
        public decimal CodFalloLiquidacion { get; set; }

        public decimal CodPrestacion { get; set; }

        public decimal? DiasMora { get; set; }

        public DateTime? FechaLiqMora { get; set; }

        public decimal? TotalCapital { get; set; }

        public DateTime? FechaFallecimiento { get; set; }

        public string FactorSalarial { get; set; }

        public decimal? ValorFacSalarial { get; set; }

        public DateTime? FechaIniMora { get; set; }

        public DateTime? FechaDisJuez { get; set; }

        public decimal? TotalIndexacion { get; set; }

        public decimal? PorcenCostas { get; set; }

        public decimal? ValorCostas { get; set; }

        public string ObservacionCostas { get; set; }

        public decimal? TieneCostas { get; set; }

        public decimal? TotalCostas { get; set; }

        public DateTime? FechaDtf { get; set; }

        public decimal? ValorDtf3 { get; set; }

        public decimal? Solicumplimiento { get; set; }

        public decimal? ValorDtf10 { get; set; }

        public DateTime? FechaPagoDtf { get; set; }

        public decimal? TotalDtf { get; set; }

        public decimal? PorcenIbc { get; set; }

        public decimal? InteresCorriente { get; set; }

        public decimal? TotalIbc { get; set; }

        public decimal? TotalLiquidacion { get; set; }

        public DateTime? FechaLiquidacion { get; set; }

        /// <summary>
        /// ValorDTF exists alongside ValorDtf3 and ValorDtf10; the three are independent
        /// properties, and nothing here computes one from another.
        /// </summary>
        public decimal? ValorDTF { get; set; }

        /// <summary>
        /// PorcentajeIPCInicio, PorcentajeIPCfin, FechaRetiroDoc and ValorMora have no counterpart
        /// in FalloLiquidacion_MPE, so filling this class from such a row leaves them unset.
        /// </summary>
        public decimal? PorcentajeIPCInicio { get; set; }

        public decimal? PorcentajeIPCfin { get; set; }

        public decimal? UltimoSalario { get; set; }

        public DateTime? FechaRetiroDoc { get; set; }

        public decimal? ValorMora { get; set; }

        public DateTime? FechaFinMora { get; set; }

        public DateTime? FechaNotificacion { get; set; }

        public DateTime? FechaPagoPres { get; set; }

        public decimal? CodIdentificadorPP { get; set; }

        public decimal? ValorPagoPP { get; set; }

        public decimal? NumCesantiaPP { get; set; }

        public DateTime? FechaPagoPP { get; set; }

        public string ObservacionPP { get; set; }

        public DateTime? FechaCesantiaPP { get; set; }
    }
}
