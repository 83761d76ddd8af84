/*
 * Holds totals for one NumeroDocumento; the three totals are nullable and sit beside a list of
 * ValoresInteresesFNA_M.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class FNALiquidacion 
    {
        public decimal NumeroDocumento { get; set; }
        public decimal? ValoresReportadosFNA { get; set; }
        public decimal? AnticiposFNA { get; set; }
        public decimal? SaldoTotalFNA { get; set; }
        /// <summary>
        /// Initialized to an empty list, so items can be added without a null check.
        /// </summary>
        public List<ValoresInteresesFNA_M> ValoresFNA { get; set; } = new List<ValoresInteresesFNA_M>();
    }
}
