/*
 * Describes one document of a prestación with its type, obligation and validity strings, stored
 * file, observations, criteria list and codes.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class PrestacionDocumentoPension
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string TipoDocumento { get; set; }
        public string EsObligatorio { get; set; }
        public string NombreOriginal { get; set; }
        public string Ruta { get; set; }
        public string EsValido { get; set; }
        /// <summary>
        /// Existe is a decimal, not a bool, and Criterios has no initializer, so it stays null
        /// until assigned.
        /// </summary>
        public decimal Existe { get; set; }
        public string Observaciones { get; set; }
        public List<CriterioDocumento_M> Criterios { get; set; }
        public decimal CodTDocumentoXTPension { get; set; }
        public decimal CodEntidad { get; set; }


    }
}
