/*
 * Holds one HENDF entry with five required text fields: start and end hours, quantity, percentage
 * and payment. None of them is parsed here.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class HENDFInputDto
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
