/*
 * Builds the detail view of one expediente by composing sub-models for the cesantías request, the
 * liquidation, the response with its administrative acts, the process steps and the history. The
 * top-level model creates every sub-object and the step list at construction, so on a fresh
 * instance none of them is null. SolicitudCesantias, GestionLiquidacion and
 * RespuestaPrestacionModel do not do the same: their lists and nested objects stay null until the
 * loading code assigns them. LiquidacionFactorDetalle_M wraps a stored factor row and adds the
 * factor's name, formula, priorities and amounts.
 */
using FendaNo.Modelo.PE.PEParticular;

namespace FendaNo.Modelo.PE
{
    public class DetalleExpedienteViewModel
    {
        public decimal CodPrestacionEconomica { get; set; }
        public SolicitudCesantias SolicitudCesantias { get; set; } = new SolicitudCesantias();
        public GestionLiquidacion GestionLiquidacion { get; set; } = new GestionLiquidacion();
        public RespuestaPrestacionModel RespuestaPrestacionModel { get; set; } = new RespuestaPrestacionModel();
        public List<ProcesoPasoMD> ProcesoPasos { get; set; } = new List<ProcesoPasoMD>();
        public HistoriaPrestacion HistoriaPrestacion { get; set; } = new HistoriaPrestacion();


        /// <summary>
        /// ConfirmarValor is a flag, and ValorConfirmado keeps the confirmed value as text, not as
        /// a decimal.
        /// </summary>
        public bool ConfirmarValor { get; set; }
        public string ValorConfirmado { get; set; }
    }

    public class SolicitudCesantias
    {
        public decimal CodPrestacionEconomica { get; set; }
        public InformacionBancariaSolicitud_MPE InformacionBancariaSolicitud { get; set; }
        public InfoBancariaTercero_MPE InfoBancariaTercero { get; set; }
        public List<BeneficiarioSolicitud_MPE> BeneficiarioSolicitudLista { get; set; }
        public InformacionVivienda_MPE InformacionVivienda { get; set; }
        public List<PrestacionDocumento_MPE> PrestacionDocumentoLista { get; set; }
        /// <summary>
        /// TipoArchivoLista and TipoDocumentoLista hold different element types, TipoDocumento_MPE
        /// and TipoDocumento_MPP, despite their similar names.
        /// </summary>
        public List<TipoDocumento_MPE> TipoArchivoLista { get; set; }
        public List<TipoDocumento_MPP> TipoDocumentoLista { get; set; }
        public List<CuentaTipo_MPP> CuentaTipoLista { get; set; }
        public List<TipoVivienda_MPE> TipoViviendaLista { get; set; }
        public List<Banco_MH> BancoLista { get; set; }
    }

    public class GestionLiquidacion
    {
        public TiempoServicio_MPE TiempoServicio { get; set; }
        /// <summary>
        /// LiquidacionFactorTotal has the same shape as each entry of LiquidacionFactorLista, so a
        /// total row exposes the same fields as the detail rows.
        /// </summary>
        public LiquidacionFactorDetalle_M LiquidacionFactorTotal { get; set; }
        public List<LiquidacionFactorDetalle_M> LiquidacionFactorLista { get; set; }


    }

    public class LiquidacionFactorDetalle_M
    {
        public LiquidacionFactorDetalle_MPE LiquidacionFactorDetalle { get; set; }
        public string Factor { get; set; }
        public string CodFactor { get; set; }
        public string Formula { get; set; }
        public decimal Prioridad { get; set; }
        /// <summary>
        /// PrioridadDescuento, CodNovPeriodica and CodEmbargo are nullable and may be absent on a
        /// row, while PrioridadEmbargo and PrioridadEmbargoFecha are not, and they default to zero
        /// and DateTime.MinValue.
        /// </summary>
        public decimal? PrioridadDescuento { get; set; }
        public decimal? CodNovPeriodica { get; set; }
        public decimal? CodEmbargo { get; set; }
        public decimal PrioridadEmbargo { get; set; }
        public DateTime PrioridadEmbargoFecha { get; set; }
        public decimal ValorTotal { get; set; }
        public decimal ValorAcumulado { get; set; }
        public decimal? PorcentajeLimite { get; set; }
        public decimal Valor { get; set; }
    }

    public class RespuestaPrestacionModel
    {
        public RespuestaPrestacion_MPE RespuestaPrestacion { get; set; }
        public List<ResultadoPrestacion_MPE> ResultadoLista { get; set; }
        public List<ActoAdministrativo_MH> ActoAdministrativoLista { get; set; }
        public List<PrestacionActo_MPE> PrestacionActoLista { get; set; }
        /// <summary>
        /// The full name picks the type from FendaNo.Modelo.Particular.PE, a namespace this file
        /// does not import.
        /// </summary>
        public List<FendaNo.Modelo.Particular.PE.PrestacionOtroDocumento_MPE> PrestacionOtroDocumentoLista { get; set; }
        public DateTime? FechaNotificacionActo { get; set; }
    }


}
