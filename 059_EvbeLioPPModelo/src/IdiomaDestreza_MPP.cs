/*
 * Pairs a language skill code with its text.
 */
namespace EvbeLio.PP.Modelo
{
    public class IdiomaDestreza_MPP
    {
        public decimal CODIDIOMADESTREZA { get; set; }
        public string IDIOMADESTREZA { get; set; }
    }
}
