/*
 * Holds one factor row keyed by the pair CodPrestacion then CodFactor, in Column order, with a
 * Factor label and a decimal Valor.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PE.Modelo
{
    public class FactorManualRef_M
    {

        [Key]
        [Column(Order = 1)]
        [Required(ErrorMessage = "CodPrestacion es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodPrestacion no es válido")]
        public decimal CodPrestacion
        { get; set; }

        [Key]
        [Column(Order = 2)]
        public string CodFactor
        { get; set; }

        public string Factor
        { get; set; }

        /// <summary>
        /// Unlike the key pattern, this one admits a fraction after '.' or ',', so 1.25 and 1,25
        /// pass; at least one digit must follow the separator.
        /// </summary>
        [RegularExpression(@"^\d{0,22}([.,]\d+)?$", ErrorMessage = "Valor no es válido")]
        public decimal Valor
        { get; set; }
    }
}
