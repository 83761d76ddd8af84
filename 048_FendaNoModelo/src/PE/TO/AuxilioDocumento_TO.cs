/*
 * Describes one document of a prestación, shaped for a grid. Browsable(false) hides the internal
 * codes, Ruta, Existe and Criterios, and DisplayName gives Spanish headings to EsObligatorio,
 * NombreOriginal and EsValido.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioDocumento_TO
    {
        /// <summary>
        /// Only CodPrestacion carries Key here, unlike AuxilioDocumentoBase_TO, which also keys on
        /// CodTipoDocumento.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DataAnnotations.Key]
        public decimal CodPrestacion { get; set; }

        [System.ComponentModel.Browsable(false)]
        public decimal CodTipoDocumento { get; set; }

        [System.ComponentModel.Browsable(false)]
        public string TipoDocumento { get; set; }
        public decimal CodTDocumentoTAuxilio { get; set; }

        [System.ComponentModel.DisplayName("Es Obligatorio")]
        public string EsObligatorio { get; set; }

        [System.ComponentModel.DisplayName("Nombre Original")]
        public string NombreOriginal { get; set; }

        [System.ComponentModel.Browsable(false)]
        public string Ruta { get; set; }

        [System.ComponentModel.DisplayName("Es Válido")]
        public string EsValido { get; set; }

        /// <summary>
        /// Existe is a decimal rather than a bool, and it defaults to 0.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public decimal Existe { get; set; }

        public string Observaciones { get; set; }

        /// <summary>
        /// Criterios is never initialized, so it stays null until assigned.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public List<AuxilioDocumentoCriterio_TO> Criterios { get; set; }
    }
}
