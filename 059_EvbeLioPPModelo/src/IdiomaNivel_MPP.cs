/*
 * Names a language level together with its lower and upper percentage bounds.
 */
namespace EvbeLio.PP.Modelo
{
    public class IdiomaNivel_MPP
    {
        public decimal CODIDIOMANIVEL { get; set; }
        public string IDIOMANIVEL { get; set; }
        public decimal PORCINFERIOR { get; set; }
        public decimal PORCSUPERIOR { get; set; }
    }
}
