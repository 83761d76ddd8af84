/*
 * Plain property bag pairing a decimal CodAtributo with three text fields, with no logic.
 */
namespace EvbeLio.EL.Areas.EvaluacionDesempenoEL.Models
{
    public class AtributoCompVM
    {
        public decimal CodAtributo { get; set; }
        public string Atributo { get; set; }
        public string Definicion { get; set; }
        public string Conducta { get; set; }
    }
}
