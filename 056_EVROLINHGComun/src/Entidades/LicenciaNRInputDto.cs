/*
 * Holds one LicenciaNR entry: required start date, end date and quantity as text. It has no Pago
 * field, unlike MP and R.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class LicenciaNRInputDto
    {
        [Required]
        public string FechaInicio { get; set; }
        [Required]
        public string FechaFin { get; set; }
        [Required]
        public string Cantidad { get; set; }
    }
}
