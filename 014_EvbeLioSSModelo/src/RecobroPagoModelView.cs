/*
 * Holds one payment of a recovery case, keyed by payment sequence, absence sequence and bond
 * number. It carries the payroll code, days, liquidated and paid amounts, interest, adjustment,
 * late-interest, refund and discount document fields. Its amount fields use the same Display
 * labels as RecobroEditarModelView, and RecobroEvolucionModelView keeps a list of these objects.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.SS.Modelo
{
    public class RecobroPagoModelView
    {
        public decimal SecuenciaPago { get; set; }
        public decimal SecuenciaAusencia { get; set; }
        public decimal NumVinculacion { get; set; }
        public string Usuario { get; set; }
        [Display(Name = "CodNómina")]
        public string CodNomina { get; set; }
        /// <summary>
        /// Days are decimal? here, while RecobroEditarModelView holds the same label as int?, so
        /// copying between the two needs a conversion.
        /// </summary>
        [Display(Name = "Dias Incapacidad Nómina")]
        public decimal? DiasIncapacidadNomina { get; set; }
        [Display(Name = "Valor Liquidado Nómina")]
        public decimal? ValorLiquidadoNomina { get; set; }
        [Display(Name = "Valor Pagado ARL/EPS Mes")]
        public decimal? ValorPagadoCapital { get; set; }
        [Display(Name = "Valor Pagado ARL/EPS Interés")]
        public decimal? ValorPagadoInteres { get; set; }
        /// <summary>
        /// Diferencia is stored, not computed, and nothing here derives it from ValorPagadoFondo
        /// and ValorLiquidadoNomina, so whoever fills the object must set it.
        /// </summary>
        [Display(Name = "Diferencia")]
        public decimal? Diferencia { get; set; }
        [Display(Name = "Número de Documento de Reintegro")]
        public string NoDocumentoReintegro { get; set; }
        [Display(Name = "Fecha de Documento de Reintegro")]
        public DateTime? FechaDocumentoReintegro { get; set; }
        [Display(Name = "Número de Documento de Ajuste")]
        public string NoDocumentoAjuste { get; set; }
        [Display(Name = "Fecha de Documento de Ajuste")]
        public DateTime? FechaDocumentoAjuste { get; set; }
        [Display(Name = "Fecha de pago ARL/EPS ")]
        public DateTime? FechaPagoEPS { get; set; }
        [Display(Name = "Valor Pagado ARL/EPS")]
        public decimal? ValorPagadoFondo { get; set; }
        [Display(Name = "Valor Ajuste por Diferencia")]
        public decimal? ValorAjusteDiferencia { get; set; }
        [Display(Name = "Liquidado por Mora")]
        public decimal? ValorLiquidadoMora { get; set; }
        [Display(Name = "Diferencia por Mora")]
        public decimal? DiferenciaMora { get; set; }
        [Display(Name = "Fecha Liquidación de Mora ")]
        public DateTime? FechaLiquidacionMora { get; set; }
        [Display(Name = "Valor Reintegrado por Empleado")]
        public decimal? ValorReintegroEmpleado { get; set; }
        [Display(Name = "Valor Reintegrado por ARL de\u00A0Aportes a la Seguridad Social (EPS y Pensión)")]
        public decimal? ValorReintegradoEpsPension { get; set; }
        [Display(Name = "Número de Oficio de Descuento")]
        public string NoOficioDescuento { get; set; }
        [Display(Name = "Fecha de Oficio de Descuento")]
        public DateTime? FechaOficioDescuento { get; set; }
		[Display(Name = "Valor Pago Total")]
		public decimal? ValorPagoTotal { get; set; }
		/// <summary>
		/// EsPagoTotal is a plain bool, so it is false unless it is set.
		/// </summary>
		[Display(Name = "Pago Total")]
		public bool EsPagoTotal { get; set; }
	}
}
