/*
 * Holds one LicenciaMP entry: start date, end date, quantity and payment, all required text. This
 * matches LicenciaR field for field.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class LicenciaMPInputDto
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
