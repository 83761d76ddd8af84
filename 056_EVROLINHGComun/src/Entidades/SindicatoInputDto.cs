/*
 * Holds one Sindicato entry: a required percentage and a required deduction amount, both as text.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
        public class SindicatoInputDto
        {
            [Required]
            public string Porcentaje { get; set; }
            [Required]
            public string Deduccion { get; set; }
        }
}
