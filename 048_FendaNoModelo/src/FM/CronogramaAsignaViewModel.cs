/*
 * Carries the data for searching cronogramas and applying one to prestaciones económicas.
 * CronogramaFiltroViewModel takes text and nullable code filters and returns FiltroItem rows.
 * CronogramaViewModel holds one cronograma plus extra nullable filters, and
 * AplicarCronogramaFiltro takes the apply criteria and returns AplicarCronogramaItem rows. These
 * types match the OT set in shape but differ in several member types.
 */
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.Pensionado;
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class CronogramaFiltroViewModel
    {
        public string CodCronogramaTexto { get; set; }

        public string Cronograma { get; set; }

        /// <summary>
        /// Each code filter is nullable, so an unset filter is null, not 0.
        /// </summary>
        public decimal? CodTipoCronograma { get; set; }
        public decimal? CodTipoPrestacion { get; set; }
        public decimal? CodEstadoCronograma { get; set; }
        public decimal? CodTipoTramite { get; set; }

        /// <summary>
        /// Starts empty, so callers can add rows without a null check.
        /// </summary>
        public List<FiltroItem> FiltroLista { get; set; } = new List<FiltroItem>();
    }

    public class FiltroItem
    {
        public decimal CODCRONOGRAMA { get; set; }
        public string CRONOGRAMA { get; set; }
        public decimal CODTIPOCRONOGRAMA { get; set; }
        public string TIPOCRONOGRAMA { get; set; }
        public decimal? CODTIPOPRESTACION { get; set; }
        public string TIPOPRESTACION { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        public DateTime FECHAPAGO { get; set; }
        public string ESTADOCRONOGRAMA { get; set; }
        public decimal CODESTADOCRONOGRAMA { get; set; }
        public string CODCRONOGRAMATEXTO { get; set; }

        /// <summary>
        /// Apart from CODTIPOPRESTACION, this is the only nullable code in FiltroItem, so a row may
        /// have no CODTIPOTRAMITE value.
        /// </summary>
        public decimal? CODTIPOTRAMITE { get; set; }
    }

    public class CronogramaViewModel
    {
        public decimal CodCronograma { get; set; }
        public decimal Vigencia { get; set; }
        public decimal Mes { get; set; }
        public string Identificador { get; set; }
        public string NombreCronograma { get; set; }
        /// <summary>
        /// Estado is a decimal code, unlike the string ESTADOCRONOGRAMA in FiltroItem.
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

        //Filtros para validar prestaciones elegibles
        public decimal? CodTipoPago { get; set; }
        public decimal? CodCategoriaPago { get; set; }
        public decimal? CodSubTipoPrestacion { get; set; }
        public decimal? CodTipoTramite { get; set; }
      
    }

    public class AplicarCronogramaFiltro
    {
        public string CodCronogramaFiltro { get; set; }
        public decimal? CodEntidad { get; set; }
        /// <summary>
        /// Entidad is a nullable decimal here, next to CodEntidad; each AplicarCronogramaItem has a
        /// CodEntidad but no Entidad.
        /// </summary>
        public decimal? Entidad { get; set; }

        public DateTime? FechaIniSolicitud { get; set; }
        public DateTime? FechaFinSolicitud { get; set; }
        public DateTime? FechaNURF { get; set; }
        public string NumeroNURF { get; set; }
        public decimal? CodTipoPrestacionPadre { get; set; }
        public decimal? CodTipoPrestacion { get; set; }
        public decimal? CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public string CodCronogramaTexto { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
        public decimal? CodTipoTramite { get; set; }
        /// <summary>
        /// Starts empty, so it is null only if something sets it to null.
        /// </summary>
        public List<AplicarCronogramaItem> FiltroLista { get; set; } = new List<AplicarCronogramaItem>();
    }

    public class AplicarCronogramaItem
    {
        public decimal CodPrestacionEconomica { get; set; }
        public string NumeroRadicado { get; set; }
        /// <summary>
        /// FechaRadicado is the only nullable date in the row.
        /// </summary>
        public DateTime? FechaRadicado { get; set; }
        public decimal Identificacion { get; set; }
        public string Docente { get; set; }
        public string TipoTramite { get; set; }
        public decimal CodTipoPrestacion { get; set; }

        public string GenericoPrestacion { get; set; }
        public string PrestacionPrincipal { get; set; }

        public decimal CodEstadoPrestacion { get; set; }
        public string EstadoTramite { get; set; }
        public string AplicoCronograma { get; set; }
        public string CodCronograma { get; set; }
        public string RespuestaPago { get; set; }
        /// <summary>
        /// Non-nullable here, while CodEntidad on the OT item is nullable, so a missing entity
        /// reads as 0.
        /// </summary>
        public decimal CodEntidad { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public decimal Valor { get; set; }
        /// <summary>
        /// A plain decimal, unlike the nullable ValorPago on AplicarCronogramaOTItem, so a row
        /// without a payment amount reads as 0.
        /// </summary>
        public decimal ValorPago { get; set; }
        public decimal ValorGalbedex { get; set; }
        /// <summary>
        /// Both liquidation dates are non-nullable and hold DateTime.MinValue when not set.
        /// </summary>
        public DateTime FechaIniLiquidacion { get; set; }
        public DateTime FechaFinLiquidacion { get; set; }
    }
}
