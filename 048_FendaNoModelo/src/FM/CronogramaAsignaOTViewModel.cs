/*
 * Carries the data for finding cronogramas and applying one to a set of prestaciones.
 * CronogramaFiltroOTViewModel takes nullable search values and returns FiltroItemOT rows, and
 * CronogramaOTViewModel holds the fields of one cronograma. AplicarCronogramaOTFiltro takes the
 * apply criteria and returns AplicarCronogramaOTItem rows. CronogramaOTRequest names the entity,
 * the cronograma code and the prestaciones to act on.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class CronogramaFiltroOTViewModel
    {
        /// <summary>
        /// Each filter field is nullable, so an unset value stays null rather than defaulting to 0
        /// or DateTime.MinValue.
        /// </summary>
        public decimal? CodEntidad { get; set; }
        public decimal? CodEmpleado { get; set; }
        public string CodCronogramaTexto { get; set; }
        public string Cronograma { get; set; }
        public decimal? CodTipoCronograma { get; set; }
        public decimal? CodTipoPrestacionPadre { get; set; }
        public decimal? CodTipoPrestacion { get; set; }
        public decimal? CodTipoTramite { get; set; }
        public decimal? CodTipoSolicitante { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
        public decimal? CodEstadoCronograma { get; set; }
        /// <summary>
        /// Start and end of a date range; nothing here checks that the start comes before the end.
        /// </summary>
        public DateTime? FechaIniSolicitud { get; set; }
        public DateTime? FechaFinSolicitud { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can add or count rows without a null check.
        /// </summary>
        public List<FiltroItemOT> FiltroLista { get; set; } = new List<FiltroItemOT>();
    }

    public class FiltroItemOT
    {
        public decimal CODCRONOGRAMA { get; set; }
        public string CRONOGRAMA { get; set; }
        public decimal CODTIPOCRONOGRAMA { get; set; }
        public string TIPOCRONOGRAMA { get; set; }
        public decimal? CODTIPOPRESTACION { get; set; }
        public string TIPOPRESTACION { get; set; }
        /// <summary>
        /// FECHAINI, FECHAFIN and FECHAPAGO are non-nullable, so a row read without a date holds
        /// DateTime.MinValue.
        /// </summary>
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        public DateTime FECHAPAGO { get; set; }
        public string ESTADOCRONOGRAMA { get; set; }
        public decimal CODESTADOCRONOGRAMA { get; set; }
        /// <summary>
        /// A text value held next to the decimal CODCRONOGRAMA; nothing here keeps the two in step.
        /// </summary>
        public string CODCRONOGRAMATEXTO { get; set; }
        public decimal? CODTIPOTRAMITE { get; set; }
    }

    public class CronogramaOTViewModel
    {
        public decimal CodCronograma { get; set; }
        public decimal Vigencia { get; set; }
        public decimal Mes { get; set; }
        public string Identificador { get; set; }
        public string NombreCronograma { get; set; }
        /// <summary>
        /// Estado is a decimal code here, whereas FiltroItemOT gives the state as the string
        /// ESTADOCRONOGRAMA plus the decimal CODESTADOCRONOGRAMA.
        /// </summary>
        public decimal Estado { get; set; }
        public DateTime FechaInicial { get; set; }
        public DateTime FechaFinal { get; set; }
        public DateTime FechaPago { get; set; }
        public decimal? CodTipoPrestacion { get; set; }
        public string Observaciones { get; set; }
        public decimal CodTipoCronograma { get; set; }
        public decimal? CodBancoDispersion { get; set; }
        public string Modo { get; set; }
        public decimal? CodTipoPagoAuxilio { get; set; }
    }


    public class AplicarCronogramaOTFiltro
    {
        /// <summary>
        /// CodCronogramaFiltro and CodCronogramaTexto are both strings and independent; nothing
        /// here keeps them equal.
        /// </summary>
        public string CodCronogramaFiltro { get; set; }
        public decimal? CodEntidad { get; set; }
        /// <summary>
        /// Entidad is a nullable decimal in this filter, while each AplicarCronogramaOTItem reports
        /// Entidad as a string.
        /// </summary>
        public decimal? Entidad { get; set; }
        public decimal? CodTipoPrestacionPadre { get; set; }
        public decimal? CodTipoPrestacion { get; set; }
        public decimal? CodTipoTramite { get; set; }
        public DateTime? FechaIniSolicitud { get; set; }
        public DateTime? FechaFinSolicitud { get; set; }
        public DateTime? FechaNURF { get; set; }
        public string NumeroNURF { get; set; }
        public decimal? CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public string CodCronogramaTexto { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
        public decimal? CodTipoSolicitante { get; set; }
        /// <summary>
        /// Starts empty, like FiltroLista on CronogramaFiltroOTViewModel.
        /// </summary>
        public List<AplicarCronogramaOTItem> FiltroLista { get; set; } = new List<AplicarCronogramaOTItem>();
    }

    public class AplicarCronogramaOTItem
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public string NumeroRadicado { get; set; }
        /// <summary>
        /// FechaRadicado is nullable while FechaIniLiquidacion and FechaFinLiquidacion are not, so
        /// only the first can be absent.
        /// </summary>
        public DateTime? FechaRadicado { get; set; }
        public decimal Identificacion { get; set; }
        public string Docente { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public string Prestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }
        public string GenericoPrestacion { get; set; }
        public string PrestacionPrincipal { get; set; }

        public decimal CodEstadoPrestacion { get; set; }
        public string EstadoTramite { get; set; }
        public string AplicoCronograma { get; set; }
        /// <summary>
        /// CodCronograma is a string here, but CODCRONOGRAMA at the end of the class is a decimal;
        /// they are separate properties and are set independently.
        /// </summary>
        public string CodCronograma { get; set; }
        public string RespuestaPago { get; set; }
        /// <summary>
        /// Nullable, unlike most codes in this row, so a row may have no entity code.
        /// </summary>
        public decimal? CodEntidad { get; set; }
        public string Entidad { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        /// <summary>
        /// Valor and ValorGalbedex are required, while ValorPago is nullable, so a row can lack a
        /// payment amount without it reading as zero.
        /// </summary>
        public decimal Valor { get; set; }
        public decimal? ValorPago { get; set; }
        public decimal ValorGalbedex { get; set; }
        public DateTime FechaIniLiquidacion { get; set; }
        public DateTime FechaFinLiquidacion { get; set; }
        public decimal CodPrestacionOTBeneficiario { get; set; }
        public string Beneficiario { get; set; }
        public decimal CodTipoSolicitante { get; set; }
        public string TipoSolicitante { get; set; }
        public decimal CodSolicitante { get; set; }
        public string Solicitante { get; set; }
        public string EstadoPrestacion { get; set; }
        public decimal? CodTipoPrestacionPadre { get; set; }
        public string Terminos { get; set; }
        public string Usuario { get; set; }
        public string MensajePago { get; set; }
        public DateTime? FechaSolicitud { get; set; }
        public decimal? CodPrestacionRef { get; set; }
        public string Tipo { get; set; }
        /// <summary>
        /// When not set, EsAuxilio defaults to false and TipoPago to null.
        /// </summary>
        public bool EsAuxilio { get; set; }
        public decimal? TipoPago { get; set; }
        public decimal CODESTADOVALIDADOPAGO { get; set; }
        public decimal? CODSOLICITUDTRAMITEOT { get; set; }
        public string ESTADOPAGOPRESTACION { get; set; }
        public decimal CODPRESTACIONPADRE { get; set; }
        public decimal CODBENEFICIARIOOT { get; set; }
        public decimal CODCRONOGRAMA { get; set; }
    }

    public class CronogramaOTRequest
    {
        public decimal? CodEntidad { get; set; }
        public string CodCronogramaTexto { get; set; }
        /// <summary>
        /// Explicitly null by default, so whatever reads a request must handle this list being
        /// null, not just empty.
        /// </summary>
        public IEnumerable<string> PrestacionesAplicaLista { get; set; } = null;
        public decimal? CodPrestacion { get; set; }
        public decimal? CodPrestacionOTBeneficiario { get; set; }

        /// <summary>
        /// Also null until set.
        /// </summary>
        public Cronograma_MFM Cronograma { get; set; } = null;
    }

}
