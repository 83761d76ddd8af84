/*
 * Holds one LicenciaR entry: start date, end date, quantity and payment, all required text. Its
 * shape matches LicenciaMP exactly.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class LicenciaRInputDto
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
