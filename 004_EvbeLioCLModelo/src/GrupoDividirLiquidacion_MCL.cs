/*
 * Holds a quantity, a description and an order value.
 */
namespace EvbeLio.CL.Modelo
{
    public class GrupoDividirLiquidacion_MCL
    {
        public decimal CANTIDAD { get; set; }
        public string DESCRIPCION { get; set; }
        public decimal ORDEN { get; set; }
    }
}
