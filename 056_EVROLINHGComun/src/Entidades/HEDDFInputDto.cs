/*
 * Holds one HEDDF entry: start hour, end hour, quantity, percentage and payment. All are required
 * text, so no time or number format is checked here.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class HEDDFInputDto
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
