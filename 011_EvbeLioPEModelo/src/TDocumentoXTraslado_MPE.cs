/*
 * Holds one CODTDOCXTRASLADO entry pointing at a CODTIPODOCUMENTOPRE, marked with an unvalidated
 * ESOBLIGATORIO string; both codes must be whole numbers of up to 22 digits.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class TDocumentoXTraslado_MPE
    {

        [Key]
        [Required(ErrorMessage = "CodTDocXTraslado es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodTDocXTraslado no es válido")]
        public decimal CODTDOCXTRASLADO
        { get; set; }

        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodTipoDocumentoPre no es válido")]
        public decimal CODTIPODOCUMENTOPRE
        { get; set; }

        public string ESOBLIGATORIO
        { get; set; }
    }
}
