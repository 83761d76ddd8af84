/*
 * Row tying an element to a budget; quantity, unit value and total are nullable, and nothing here
 * keeps them consistent.
 */
namespace EvbeLio.PP.Modelo
{
    public class PresupuestoElemento_MPP
    {
        public decimal CODELEMENTODOTACION { get; set; }
        public decimal CODPRESUPUESTO { get; set; }
        public decimal? CANTIDAD { get; set; }
        public decimal? VALORUNITARIO { get; set; }
        public decimal? VALORTOTAL { get; set; }
    }
}
