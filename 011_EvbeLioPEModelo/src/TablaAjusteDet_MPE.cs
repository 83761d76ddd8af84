/*
 * Holds one row keyed by CODTABLAAJUSTE alone, with a PERIODO, a MES and a FACTOR.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class TablaAjusteDet_MPE
    {

        [Key]
        [Required(ErrorMessage = "CodTablaAjuste es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodTablaAjuste no es válido")]
        public decimal CODTABLAAJUSTE
        { get; set; }

        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "Periodo no es válido")]
        public decimal PERIODO
        { get; set; }

        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "Mes no es válido")]
        public decimal MES
        { get; set; }

        /// <summary>
        /// FACTOR may carry a fraction after '.' or ',', such as 1.0345, while PERIODO and MES must
        /// be whole numbers of up to 22 digits.
        /// </summary>
        [RegularExpression(@"^\d{0,22}([.,]\d+)?$", ErrorMessage = "Factor no es válido")]
        public decimal FACTOR
        { get; set; }
    }
}
