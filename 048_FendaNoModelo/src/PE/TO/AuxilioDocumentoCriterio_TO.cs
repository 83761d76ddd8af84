/*
 * Holds one criterion check for a document of a prestación. Three Key properties form a composite
 * key, Criterio and Cumple are visible text, and Fase is hidden.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioDocumentoCriterio_TO
    {
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DataAnnotations.Key]
        public decimal CodPrestacion { get; set; }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DataAnnotations.Key]
        public decimal CodTipoDocumento { get; set; }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DataAnnotations.Key]
        public decimal CodCriterio { get; set; }
        public string Criterio { get; set; }
        /// <summary>
        /// Cumple is a string, not a bool, so its accepted values are set by whatever fills it.
        /// </summary>
        public string Cumple { get; set; }

        [System.ComponentModel.Browsable(false)]
        public decimal Fase { get; set; }
    }
}
