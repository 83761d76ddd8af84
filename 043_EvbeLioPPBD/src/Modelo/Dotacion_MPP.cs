/*
 * Pairs an employee and an element code with a size text and an optional quantity.
 */
namespace EvbeLio.PP.Modelo
{
    public class Dotacion_MPP
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal CODELEMENTODOTACION { get; set; }
        public string TALLA { get; set; }
        public decimal? CANTIDAD { get; set; }
    }
}
