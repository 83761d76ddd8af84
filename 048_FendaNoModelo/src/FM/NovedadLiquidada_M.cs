/*
 * A CodFactor string with a decimal Valor and an EsCesantias flag.
 */
namespace FendaNo.Modelo.FM
{
    public class NovedadLiquidada_M
    {
        public string CodFactor { get; set; }
        public decimal Valor { get; set; }
        public bool EsCesantias { get; set; }
    }
}
