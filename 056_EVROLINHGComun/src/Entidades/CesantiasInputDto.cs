/*
 * Holds the Cesantias block: payment, percentage and interest payment, all required text, so
 * Porcentaje is neither parsed nor range-checked here.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class CesantiasInputDto
    {
        [Required]
        public string Pago { get; set; }
        [Required]
        public string Porcentaje { get; set; }
        [Required]
        public string PagoIntereses { get; set; }
    }
}
