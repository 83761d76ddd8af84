/*
 * Holds one budgeted uniform item with its planned and delivered quantities and values. Every
 * figure except ID and CODELEMENTODOTACION is nullable, so a missing amount stays null rather than
 * zero.
 */
namespace EvbeLio.PP.Modelo
{
    public class DotacionPresupuesto_MVIPP
    {
        public decimal ID { get; set; }
        public decimal? CODPRESUPUESTO { get; set; }
        public decimal CODELEMENTODOTACION { get; set; }
        public string ELEMENTODOTACION { get; set; }
        public decimal? CANTIDAD { get; set; }
        public decimal? CANTIDADENTREGADA { get; set; }
        public decimal? VALORUNITARIO { get; set; }
        public decimal? VALORTOTAL { get; set; }
        public decimal? VALORENTREGADO { get; set; }
    }
}
