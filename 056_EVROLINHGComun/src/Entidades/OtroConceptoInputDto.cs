/*
 * Holds one extra concept: a required description and required ConceptoS and ConceptoNS amounts as
 * text.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class OtroConceptoInputDto
    {
        [Required]
        public string DescripcionConcepto { get; set; }
        [Required]
        public string ConceptoS { get; set; }
        [Required]
        public string ConceptoNS { get; set; }
    }
}
