/*
 * Holds one Libranza entry: a required description and a required deduction amount, both as text.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
        public class LibranzaInputDto
        {
            [Required]
            public string Descripcion { get; set; }
            [Required]
            public string Deduccion { get; set; }
        }
}
