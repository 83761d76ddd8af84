/*
 * Holds one TIPOPRESTACION entry keyed by CODTIPOPRESTACION, with a LETRA string and an optional
 * CODTIPOPRESTACIONPADRE that passes validation when null and must otherwise be a whole number.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class TipoPrestacionBono_MPE
    {

        [Key]
        [Required(ErrorMessage = "CodTipoPrestacion es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodTipoPrestacion no es válido")]
        public decimal CODTIPOPRESTACION
        { get; set; }

        public string TIPOPRESTACION
        { get; set; }

        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodTipoPrestacionPadre no es válido")]
        public Nullable<decimal> CODTIPOPRESTACIONPADRE
        { get; set; }

        public string LETRA
        { get; set; }
    }
}
