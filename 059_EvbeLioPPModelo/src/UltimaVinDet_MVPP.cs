/*
 * Row with a single column, NUMVINCULACION.
 */
namespace EvbeLio.PP.Modelo
{
    public class UltimaVinDet_MVPP
    {
        public decimal NUMVINCULACION { get; set; }
    }
}
