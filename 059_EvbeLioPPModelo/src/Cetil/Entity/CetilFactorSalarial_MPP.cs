/*
 * String-keyed factor row: CODFACTOR, its FACTOR text and a CODCONCEPTOHOMOLOGADO code.
 */
namespace EvbeLio.PP.Modelo.Cetil.Entity
{
    public class CetilFactorSalarial_MPP
    {
        public string CODFACTOR { get; set; }

        public string FACTOR { get; set; }

        public string CODCONCEPTOHOMOLOGADO { get; set; }
    }
}
