/*
 * Holds one BonoEPCTV entry as four required text amounts: a PagoS/PagoNS pair and a food-payment
 * pair with the same S/NS split.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class BonoEPCTVInputDto
    {
        [Required]
        public string PagoS { get; set; }
        [Required]
        public string PagoNS { get; set; }
        [Required]
        public string PagoAlimentacionS { get; set; }
        [Required]
        public string PagoAlimentacionNS { get; set; }
    }
}
