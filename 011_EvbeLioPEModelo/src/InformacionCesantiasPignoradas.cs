/*
 * Holds a bank code and an amount for pledged cesantías.
 */
namespace EvbeLio.PE.Modelo
{
    public class InformacionCesantiasPignoradas
    {
        public decimal CODBANCO { get; set; }
        public decimal MONTO { get; set; }
    }
}
