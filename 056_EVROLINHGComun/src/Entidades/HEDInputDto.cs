/*
 * Holds one HED entry: start hour, end hour, quantity, percentage and payment. All are required
 * and kept as text, with no time or number format check.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class HEDInputDto
    {
        [Required]
        public string HoraInicio { get; set; }
        [Required]
        public string HoraFin { get; set; }
        [Required]
        public string Cantidad { get; set; }
        [Required]
        public string Porcentaje { get; set; }
        [Required]
        public string Pago { get; set; }
    }
}
