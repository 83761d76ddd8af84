/*
 * One CodNovedad line with ValorAprobadoSED, PorcentajeDescuento, ValorDescontado and a
 * description. The decimals default to zero when unset.
 */
namespace FendaNo.Modelo.FM
{
    public class NovedadDetalleItem_M
    {
        public decimal CodNovedad { get; set; }
        public decimal ValorAprobadoSED { get; set; }
        public decimal PorcentajeDescuento { get; set; }
        public decimal ValorDescontado { get; set; }
        public string DescripcionDescuento { get; set; }
    }
}
