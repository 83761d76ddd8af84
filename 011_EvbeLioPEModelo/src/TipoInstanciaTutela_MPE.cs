/*
 * Holds one TIPOINSTANCIA entry keyed by CODTIPOINSTANCIA, a required whole number of up to 22
 * digits, with unvalidated text.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class TipoInstanciaTutela_MPE
    {

        [Key]
        [Required(ErrorMessage = "CodTipoInstancia es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodTipoInstancia no es válido")]
        public decimal CODTIPOINSTANCIA
        { get; set; }

        public string TIPOINSTANCIA
        { get; set; }
    }
}
