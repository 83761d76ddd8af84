/*
 * Holds one TIPOCASO entry with Key on both CODTIPOCASO and MODELO, so the pair, not either code
 * alone, identifies a row; both must be whole numbers of up to 22 digits.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class TipoCasoXModelo_MPE
    {

        [Key]
        [Required(ErrorMessage = "CodTipoCaso es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodTipoCaso no es válido")]
        public decimal CODTIPOCASO
        { get; set; }

        public string TIPOCASO
        { get; set; }

        [Key]
        [Required(ErrorMessage = "Modelo es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "Modelo no es válido")]
        public decimal MODELO
        { get; set; }
    }
}
