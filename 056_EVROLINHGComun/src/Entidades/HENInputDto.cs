/*
 * Holds one HEN entry: start hour, end hour, quantity, percentage and payment. All are required
 * text, and this class validates no time or number format.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class HENInputDto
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
