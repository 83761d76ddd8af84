/*
 * Holds one TIPOPREOTRODOCUMENTO entry keyed by CODTIPOPREOTRODOCUMENTO, which must be a whole
 * number of up to 22 digits.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class TipoPreOtroDocumento_MPE
    {

        [Key]
        [Required(ErrorMessage = "CodTipoPreOtroDocumento es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodTipoPreOtroDocumento no es válido")]
        public decimal CODTIPOPREOTRODOCUMENTO
        { get; set; }

        public string TIPOPREOTRODOCUMENTO
        { get; set; }
    }
}
