/*
 * Holds data shapes for late-payment sanction work: a case's prescription status, a payment
 * scenario, a RespuestaRegistraduria_M result with status and error text, and a liquidation
 * process status. It also holds liquidation factor lines and grouped embargo data. None of these
 * types computes anything; every value, including the scenario amounts, is stored as given.
 */
namespace FendaNo.Modelo.PE
{
    using System;

    #region MODELOS SANCION MORA - OT

    public class PrestacionPrescripcionSXM
    {
        public decimal CodPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
        public string TipoTramite { get; set; }
        public string TipoPrestacion { get; set; }
        public DateTime? FechaSolicitud { get; set; }
        public string NumeroRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public DateTime? FechaPago { get; set; }
        public decimal? ValorPago { get; set; }
        public DateTime? FechaPrescribe { get; set; }
        /// <summary>
        /// Prescribio is a string rather than a bool. FechaPrescribe is stored, not derived from
        /// the other dates.
        /// </summary>
        public string Prescribio { get; set; }
    }

    /// <summary>
    /// One late-payment scenario. The SED and GALBEDEX shares each carry days, percentage and value
    /// as separate fields. This class computes none of them, so whoever fills it must keep them and
    /// ValorTotalAPagar consistent.
    /// </summary>
    public class EscenarioSXM
    {
        public string EscenarioNo { get; set; }
        public decimal? DiasMora { get; set; }
        public DateTime? FechaRadicadoRef { get; set; }
        public DateTime? FechaPagoCesantia { get; set; }
        public DateTime? FechaEnvioOrden { get; set; }
        public decimal? ValorDiaSalario { get; set; }
        public decimal? ValorSalarioDocente { get; set; }
        public decimal? ValorTotalAPagar { get; set; }
        public DateTime? FechaLiquidacionSXM { get; set; }

        /// <summary>
        /// Plain bool, so an unset scenario reads as false rather than unknown.
        /// </summary>
        public bool PagoRecursosTes { get; set; }
        public DateTime? FechaInicial71 { get; set; }
        public DateTime? FechaFinalPago { get; set; }
        public decimal? DiasPagoSED { get; set; }
        public decimal? PorcentajeSED { get; set; }
        public decimal? ValorPagoSED { get; set; }
        public decimal? DiasPagoGALBEDEX { get; set; }
        public decimal? PorcentajeGALBEDEX { get; set; }
        public decimal? ValorPagoGALBEDEX { get; set; }
        public DateTime? FechaEnvioAASE { get; set; }

        /// <summary>
        /// Non-nullable int, unlike the nullable amounts around it, so an unset option reads as 0.
        /// </summary>
        public int OpcionPago { get; set; }
        public decimal? ValorPagoTES { get; set; }
    }

    public class DatosEmpleadoRegSXM
    {
        public RespuestaRegistraduria_M RespuestaRegistraduria { get; set; }
        public string Estado { get; set; }
        public string MensajeError { get; set; }
        /// <summary>
        /// Nullable bool with three states: null when not set, true or false.
        /// </summary>
        public bool? DocenteFallecido { get; set; }
        public DateTime? FechaDefuncion { get; set; }



    }
    public class ProcesoLiqSXM_M
    {
        /// <summary>
        /// Same three fields as ProcesoLiqGalbedex_M but a distinct type, so one cannot be assigned
        /// to the other.
        /// </summary>
        public decimal CodProceso { get; set; }
        public string Estado { get; set; }
        public string EstadoDescripcion { get; set; }
    }
    public class LiquidacionSXMViewModel
    {
        public decimal CodPrestacion { get; set; }
        /// <summary>
        /// CodFactor is a string, unlike the decimal codes elsewhere. CodTercero and Tercero are
        /// optional, and FactorManualRef_M has the same fields without them.
        /// </summary>
        public string CodFactor { get; set; }
        public string Factor { get; set; }
        public decimal Valor { get; set; }
        public decimal? CodTercero { get; set; }
        public string Tercero { get; set; }
    }
    public class InformacionEmbargosSXM
    {
        /// <summary>
        /// Modelo.FM is looked up from the enclosing FendaNo.Modelo.PE namespace outward. It binds
        /// to FendaNo.Modelo.FM unless a nearer namespace or type named Modelo exists.
        /// </summary>
        public Modelo.FM.Embargo_MFM Embargo { get; set; }
        public Modelo.FM.NovPeriodica_MFM Novedad { get; set; }
        public string TipoEmbargo { get; set; }
        public Modelo.FM.EmbargoSubTipo_MFM SubtipoEmbargo { get; set; }
        public Modelo.FM.EmbargoAplica_MFM EmbargoAplica { get; set; }
        public Modelo.FM.Terceros_MFM Juzgado { get; set; }
    }

    #endregion
}
