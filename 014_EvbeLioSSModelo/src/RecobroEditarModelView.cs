/*
 * Carries the data of one absence's recovery case for an edit form. It inherits the state,
 * document and payment fields of RecobroEvolucionModelView and adds the payroll, entity, date,
 * day-count and amount fields shown on the form, plus lists that fill drop-downs and hold
 * per-payroll rows. The Display names give the labels that MVC helpers such as LabelFor render.
 * Diferencia is computed from two stored amounts, and AgregarRecobroEvolucionModelView copies the
 * state of an existing evolution record into this instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace EvbeLio.SS.Modelo
{
    public class RecobroEditarModelView : RecobroEvolucionModelView
    {
        #region Nómina Ausencia

        /// <summary>
        /// Display only changes the label and adds no validation, so every property here accepts
        /// whatever model binding supplies, including null or empty values.
        /// </summary>
        [Display(Name = "Código de la Nómina")]
        public string CodNomina { get; set; }
        public string NominaSeleccionada { get; set; }
        /// <summary>
        /// CodServidor is a non-nullable decimal, so it reads 0 rather than null when it has not
        /// been set.
        /// </summary>
        public decimal CodServidor { get; set; }
        [Display(Name = "Servidor")]
        public string Servidor { get; set; }
        [Display(Name = "Vinculación")]
        public string Vinculacion { get; set; }
        [Display(Name = "Entidad")]
        public string Fondo { get; set; }
        [Display(Name = "NIT Entidad")]
        public int? Nit { get; set; }
        public decimal? TipoFondo { get; set; }
        [Display(Name = "Mes")]
        public string Mes { get; set; }
        [Display(Name = "Sucursal")]
        public string Seccional { get; set; }
        /// <summary>
        /// The code properties CodSeccional and CodUnidadEjecutoria have no Display label, and only
        /// their text counterparts are shown with a caption.
        /// </summary>
        public decimal? CodSeccional { get; set; }
        [Display(Name = "Area")]
        public string UnidadEjecutoria { get; set; }
        public decimal? CodUnidadEjecutoria { get; set; }
        [Display(Name = "Ausencia Tipo")]
        public string AusenciaTipo { get; set; }
        [Display(Name = "Ausencia Sub Tipo")]
        public string AusenciaSubtipo { get; set; }
        [Display(Name = "Fecha Inicial")]
        public DateTime? FechaInicial { get; set; }
        [Display(Name = "Fecha Final")]
        public DateTime? FechaFinal { get; set; }
        [Display(Name = "Fecha Inicial Ocurrencia")]
        public DateTime? FechaInicialOcurrencia { get; set; }
        [Display(Name = "Fecha Final Ocurrencia")]
        public DateTime? FechaFinalOcurrencia { get; set; }
        [Display(Name = "Días Calendario")]
        public int? DiasCalendario { get; set; }
        [Display(Name = "Días Hábiles")]
        public int? DiasHabiles { get; set; }
        [Display(Name = "¿Tiene Recobro?")]
        public bool? Recobro { get; set; }
        [Display(Name = "Valor Pagado ARL/EPS")]
        public decimal? ValorPagadoFondo { get; set; }
        [Display(Name = "Valor Pagado ARL/EPS Mes")]
        public decimal? ValorPagadoCapital { get; set; }
        [Display(Name = "Valor Pagado ARL/EPS Interés")]
        public decimal? ValorPagadoInteres { get; set; } 
        [Display(Name = "Valor Ajuste por Diferencia")]
        public decimal? ValorAjusteDiferencia { get; set; }
        /// <summary>
        /// This int? hides the decimal? DiasIncapacidadNomina of the base class. RecobroDatos also
        /// keeps the same figure as a decimal, so values moved between them need an explicit
        /// conversion.
        /// </summary>
        [Display(Name = "Dias Incapacidad Nómina")]
        public int? DiasIncapacidadNomina { get; set; }
        [Display(Name = "Dias Pendientes Nómina")]
        public int? DiasPendientesNomina { get; set; }
        [Display(Name = "Valor Liquidado Nómina")]
        public decimal? ValorLiquidadoNomina { get; set; }
        /// <summary>
        /// Read-only and computed on every read. It is null when either amount is null and
        /// otherwise equals the paid amount minus the liquidated amount. For example, 1,500,000
        /// paid and 1,200,000 liquidated gives 300,000, and a smaller payment gives a negative
        /// value. It hides the settable Diferencia of the base class, so code holding this object
        /// as a RecobroEvolucionModelView reads and writes the base value instead.
        /// </summary>
        [Display(Name = "Diferencia")]
        public decimal? Diferencia { get { return ValorPagadoFondo == null || ValorLiquidadoNomina == null ? null : ValorPagadoFondo - ValorLiquidadoNomina; } }
        [Display(Name = "Valor Reintegrado por Empleado")]
        public decimal? ValorReintegroEmpleado { get; set; }
		[Display(Name = "Liquidado por Mora")]
		public decimal? ValorLiquidadoMora { get; set; }
		[Display(Name = "Diferencia por Mora")]
		public decimal? DiferenciaMora { get; set; }
		[Display(Name = "Fecha Liquidación de Mora ")]
		public DateTime? FechaLiquidacionMora { get; set; }
		[Display(Name = "Fecha de pago EPS/ARL ")]
		public DateTime? FechaPagoEPS { get; set; }
		[Display(Name = "Número de Documento de Reintegro")]
		public string NoDocumentoReintegro { get; set; }
		[Display(Name = "Fecha de Documento de Reintegro")]
		public DateTime? FechaDocumentoReintegro { get; set; }
		[Display(Name = "Número de Documento de Ajuste")]
		public string NoDocumentoAjuste { get; set; }
		/// <summary>
		/// NoOficioDescuento also hides the base property of the same name, so the static type of
		/// the reference decides which of the two separate values is used.
		/// </summary>
		[Display(Name = "Número de Documento de Descuento")]
		public string NoOficioDescuento { get; set; }
		[Display(Name = "Valor Reintegrado por ARL de\u00A0Aportes a la Seguridad Social (EPS y Pensión)")]
		public decimal? ValorReintegradoEpsPension { get; set; }
		[Display(Name = "Fecha de Documento de Ajuste")]
		public DateTime? FechaDocumentoAjuste { get; set; }
		[Display(Name = "Fecha de Documento de Descuento")]
		public DateTime? FechaOficioDescuento { get; set; }
		public decimal? CodCiudad { get; set; }
		[Display(Name = "Ciudad Expedición Incapacidad")]
		public string Ciudad { get; set; }
		[Display(Name = "Tipo Entidad Expedición Incapacidad")]
		public string TipoEntidad { get; set; }
		[Display(Name = "Entidad Expedición Incapacidad")]
		public string Entidad { get; set; }
		public bool TieneRecobro { get; set; }
		public int TipoEstadoReqCorpSJ { get; set; }


		#endregion

		/// <summary>
		/// One RecobroDatos row per payroll code, each holding incapacity days, pending days and
		/// the liquidated value as decimals.
		/// </summary>
		public List<RecobroDatos> RecobroDatos { get; set; }
        /// <summary>
        /// SelectListItem entries, from System.Web.Mvc, feed a drop-down helper for choosing a
        /// payroll.
        /// </summary>
        public List<SelectListItem> ListNominas { get; set; }
        public int? DiasIncapacidadNominaAcumulado { get; set; }
        public int? DiasPendientesNominaAcumulado { get; set; }
        public decimal? ValorLiquidadoNominaAcumulado { get; set; }
        [Display(Name = "Valor Pago Total")]
        public decimal? ValorPagoTotal { get; set; }
        /// <summary>
        /// EsPagoTotal is a plain bool, so a missing form value binds as false.
        /// </summary>
        [Display(Name = "Pago Total")]
        public bool EsPagoTotal { get; set; }
        public string FormatoFecha { get; set; }

        /// <summary>
        /// Copies the absence and evolution keys, documents, state codes and names, dates, bond
        /// number and recovery document number from model. RecobroPagos, ValorLiquidadoEpsArl, Obs,
        /// Usuario and the other base fields keep their current values. Documentos is assigned by
        /// reference, so both objects then share one list. A null model throws
        /// NullReferenceException on the first assignment.
        /// </summary>
        public void AgregarRecobroEvolucionModelView(RecobroEvolucionModelView model)
        {
            SecuenciaAusencia = model.SecuenciaAusencia;
            SecuenciaEvolucion = model.SecuenciaEvolucion;
            Documentos = model.Documentos;
            CodEstadoRecobro = model.CodEstadoRecobro;
            CodEstadoRecobroTipo = model.CodEstadoRecobroTipo;
            EstadoRecobro = model.EstadoRecobro;
            EstadoRecobroTipo = model.EstadoRecobroTipo;
            FechaEstado = model.FechaEstado;
            FechaCreacion = model.FechaCreacion;
            NumVinculacion = model.NumVinculacion;
            NumeroDocumentoRecobro = model.NumeroDocumentoRecobro;
        }
    }
}
