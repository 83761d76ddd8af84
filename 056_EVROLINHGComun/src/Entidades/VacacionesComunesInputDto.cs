/*
 * Holds common vacation: start date, end date, quantity and payment, all required text. No date or
 * number format is checked here.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class VacacionesComunesInputDto
    {
        [Required]
        public string FechaInicio { get; set; }
        [Required]
        public string FechaFin { get; set; }
        [Required]
        public string Cantidad { get; set; }
        [Required]
        public string Pago { get; set; }
    }
}
