/*
 * Holds one required payment date, kept as text with no format check.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class FechasPagoInputDto
    {
        [Required]
        public string FechaPago { get; set; }
    }
}
