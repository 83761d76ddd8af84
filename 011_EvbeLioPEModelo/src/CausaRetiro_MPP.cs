/*
 * Holds one CAUSARETIRO row keyed by CODCAUSARETIRO, with required text and a
 * CODCAUSARETIROESTANDAR code.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class CausaRetiro_MPP
    {

        [Key]
        [Required(ErrorMessage = "CodCausaRetiro es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodCausaRetiro no es válido")]
        public decimal CODCAUSARETIRO
        { get; set; }

        [Required(ErrorMessage = "CausaRetiro es requerido")]
        public string CAUSARETIRO
        { get; set; }

        /// <summary>
        /// Required rejects a null CODCAUSARETIROESTANDAR even though the type is nullable; a set
        /// value must be a whole number of up to 22 digits.
        /// </summary>
        [Required(ErrorMessage = "CodCausaRetiroEstandar es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodCausaRetiroEstandar no es válido")]
        public decimal? CODCAUSARETIROESTANDAR
        { get; set; }
    }
}
