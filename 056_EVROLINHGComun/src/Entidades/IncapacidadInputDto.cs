/*
 * Holds one Incapacidad entry: start, end, quantity, Tipo and payment, all required text. The
 * allowed Tipo values are not defined in this class.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class IncapacidadInputDto
    {
        [Required]
        public string FechaInicio { get; set; }
        [Required]
        public string FechaFin { get; set; }
        [Required]
        public string Cantidad { get; set; }
        [Required]
        public string Tipo { get; set; }
        [Required]
        public string Pago { get; set; }
    }
}
