/*
 * Describes a document attached to a case together with its list of criteria, plus a criterion row
 * whose values match FalloDocCriterio_MPE under different names.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class DocumentoFallo
    {
        public decimal CodPrestacion { get; set; }

        public decimal CodTipoDocumento { get; set; }

        public string TipoDocumento { get; set; }

        public string EsObligatorio { get; set; }

        public string NombreOriginal { get; set; }

        public string Ruta { get; set; }

        public string EsValido { get; set; }

        /// <summary>
        /// Existe is a number rather than a bool, and EsObligatorio and EsValido are text, so any
        /// check compares against whatever values the source supplies.
        /// </summary>
        public decimal Existe { get; set; }

        public string Observaciones { get; set; }

        /// <summary>
        /// Not initialized, so it is null until assigned.
        /// </summary>
        public List<CriterioDocumentoFal_M> Criterios { get; set; }

        public decimal CodTDocumentoXTFallo { get; set; }
    }

    public class CriterioDocumentoFal_M
    {
        public decimal CodPrestacion { get; set; }

        public decimal CodTipoDocumento { get; set; }

        public decimal CodCriterio { get; set; }

        public string Criterio { get; set; }

        public string Cumple { get; set; }

        public decimal Fase { get; set; }
    }
}
