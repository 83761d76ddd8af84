/*
 * One embargo's TotalDescuento and ValorPagado with a nested list of NovedadDetalleItem_M lines.
 * The list is null until it is assigned.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class EmbargoDetalleItem_M
    {
        public decimal CodEmbargo { get; set; }
        public string NumeroEmbargo { get; set; }
        public decimal TotalDescuento { get; set; }
        public decimal ValorPagado { get; set; }
        public List<NovedadDetalleItem_M> NovedadDetalleLista { get; set; }
    }
}
