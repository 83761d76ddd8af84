/*
 * Pairs a prestacion code and its pension state with a NumPrestaciones count.
 */
namespace EvbeLio.PE.Modelo
{
    public class PrestacionPaso_MPE
    {
        public decimal NumPrestaciones { get; set; }
        public decimal CODPRESTACION { get; set; }
        public decimal CODESTADOPRESTACIONPENSION { get; set; }

    }

}
