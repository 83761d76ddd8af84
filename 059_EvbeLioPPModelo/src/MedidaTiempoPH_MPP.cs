/*
 * Pairs a time-measure code with its text.
 */
namespace EvbeLio.PP.Modelo
{
    public class MedidaTiempoPH_MPP
    {
        public decimal CODMEDIDATIEMPOPH { get; set; }
        public  string MEDIDATIEMPOPH { get; set; }


    }
}
