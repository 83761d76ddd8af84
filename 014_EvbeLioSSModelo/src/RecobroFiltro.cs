/*
 * Holds the optional criteria of a recovery search: employee, bond, and two date ranges, one by
 * occurrence and one by liquidation. Each field is nullable, so a criterion that is not given
 * stays null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace EvbeLio.SS.Modelo
{
    public class RecobroFiltro
    {
        public decimal? CodEmpleado { get; set; }
		public decimal? VinculacionId { get; set; }
		[Display (Name = "Fecha Inicial Ocurrencia" )]
        public DateTime? FechaInicial { get; set; }
        [Display (Name = "Fecha Final Ocurrencia" )]
        public DateTime? FechaFinal { get; set; }
		[Display(Name = "Fecha Inicial Liquidación")]
		public DateTime? FechaInicialLiquidacion { get; set; }
		[Display(Name = "Fecha Final Liquidación")]
		public DateTime? FechaFinalLiquidacion { get; set; }
	}
}
