/*
 * Holds the base pay block: DiasTrabajados and SueldoTrabajado, both required and kept as text.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class BasicoInputDto
    {
        [Required]
        public string DiasTrabajados { get; set; }
        [Required]
        public string SueldoTrabajado { get; set; }
    }
}
