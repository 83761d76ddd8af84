/*
 * Holds one compensation entry as two required text amounts, CompensacionO and CompensacionE.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class CompensacionInputDto
    {
        [Required]
        public string CompensacionO { get; set; }
        [Required]
        public string CompensacionE { get; set; }
    }
}
