/*
 * Three codes, DetOrigen, CodAfiliado and CodTercero, each defaulting to 0.
 */
namespace FendaNo.Modelo.FM
{
    public class NovedadCrear
    {
        public decimal DetOrigen { get; set; }
        public decimal CodAfiliado { get; set; }
        public decimal CodTercero { get; set; }
    }
}
