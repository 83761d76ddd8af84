/*
 * Holds one HRDDF entry with required text start and end hours, quantity, percentage and payment.
 * No field is parsed or range-checked here.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class HRDDFInputDto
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
