/*
 * Holds the Primas block: required Cantidad and Pago as text, plus an optional PagoNS.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class PrimasInputDto
    {
        [Required]
        public string Cantidad { get; set; }
        [Required]
        public string Pago { get; set; }
        public string PagoNS { get; set; }
    }
}
