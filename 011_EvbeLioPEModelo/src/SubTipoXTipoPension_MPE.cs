/*
 * Links a CODTIPOPENSION and a CODPENSIONTIPOPENSIONADO to a CODSUBTIPOPENSION, with all three
 * codes required and limited to whole numbers of up to 22 digits.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class SubTipoXTipoPension_MPE
    {
        /// <summary>
        /// Only CODTIPOPENSION carries Key, so that code alone is the key, even though the row
        /// holds two further codes.
        /// </summary>
        [Key]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodTipoPension no es válido")]
        [Required(ErrorMessage = "CodTipoPension es requerido")]
        public decimal CODTIPOPENSION
        { get; set; }

        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodPensionTipoPensionado no es válido")]
        [Required(ErrorMessage = "CodPensionTipoPensionado es requerido")]
        public decimal CODPENSIONTIPOPENSIONADO
        { get; set; }

        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodSubTipoPension no es válido")]
        [Required(ErrorMessage = "CodSubTipoPension es requerido")]
        public decimal CODSUBTIPOPENSION
        { get; set; }

    }
}
