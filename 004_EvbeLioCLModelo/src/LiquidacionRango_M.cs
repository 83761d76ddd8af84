/*
 * Gives two inclusive-looking pairs of start and end bounds as decimals. Nothing here checks that
 * a start is not above its end.
 */
namespace EvbeLio.CL.Modelo
{
    public class LiquidacionRango_M
    {
        public decimal CONSECUTIVOINI { get; set; }
        public decimal CONSECUTIVOFIN { get; set; }
        public decimal CODEMPLEADOINI { get; set; }
        public decimal CODEMPLEADOFIN { get; set; }
    }
}
