/*
 * Holds compensated vacation: a required quantity and a required payment, both as text.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class VacacionesCompensadasInputDto
    {
        [Required]
        public string Cantidad { get; set; }
        [Required]
        public string Pago { get; set; }
    }
}
