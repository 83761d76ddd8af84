/*
 * Holds the health deduction: a required percentage and a required amount, both as text.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
        public class SaludInputDto
        {
            [Required]
            public string Porcentaje { get; set; }
            [Required]
            public string Deduccion { get; set; }
        }
}
