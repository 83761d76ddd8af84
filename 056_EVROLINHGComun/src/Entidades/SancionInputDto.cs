/*
 * Holds one Sancion entry with required SancionPublic and SancionPriv amounts as text.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
        public class SancionInputDto
        {
            [Required]
            public string SancionPublic { get; set; }
            [Required]
            public string SancionPriv { get; set; }
        }
}
