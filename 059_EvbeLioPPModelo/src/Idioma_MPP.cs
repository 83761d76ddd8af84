/*
 * Pairs a language code with its name.
 */
namespace EvbeLio.PP.Modelo
{
    public class Idioma_MPP
    {
        public decimal CODIDIOMA { get; set; }
        public string IDIOMA { get; set; }
    }
}
