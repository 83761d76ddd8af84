/*
 * Holds one HuelgaLegal entry: required start date, end date and quantity, as text. Unlike the
 * leave entries, it has no payment field.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class HuelgaLegalInputDto
    {
        [Required]
        public string FechaInicio { get; set; }
        [Required]
        public string FechaFin { get; set; }
        [Required]
        public string Cantidad { get; set; }
    }
}
