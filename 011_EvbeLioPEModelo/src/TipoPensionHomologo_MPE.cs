/*
 * Holds a CODPENSIONHOMOLOGO with a CODESQUEMAPENSIONADOS and a CODESQUEMAGENERAL code; all three
 * must be whole numbers of up to 22 digits, and only the first is the key and required.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class TipoPensionHomologo_MPE
    {

        [Key]
        [Required(ErrorMessage = "CodPensionHomologo es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodPensionHomologo no es válido")]
        public decimal CODPENSIONHOMOLOGO
        { get; set; }

        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodEsquemaPensionados no es válido")]
        public decimal CODESQUEMAPENSIONADOS
        { get; set; }

        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodEsquemaGeneral no es válido")]
        public decimal CODESQUEMAGENERAL
        { get; set; }
    }
}
