/*
 * Holds one SUBTIPOPENSION entry keyed by CODSUBTIPOPENSION, which must be a whole number of up to
 * 22 digits, with unvalidated text.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class SubTipoPension_MPE
    {

        [Key]
        [Required(ErrorMessage = "CodSubTipoPension es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodSubTipoPension no es válido")]
        public decimal CODSUBTIPOPENSION
        { get; set; }

        public string SUBTIPOPENSION
        { get; set; }

    }
}
