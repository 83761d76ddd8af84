/*
 * Describes one document slot of a prestación: its type, the required flag, the stored file name
 * and path, the validation outcome and a list of criteria.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class BonoDocumento
    {
        public decimal CodPrestacion { get; set; }

        public decimal CodTipoDocumento { get; set; }
        public string TipoDocumento { get; set; }
        public decimal CodTDocumentoBono { get; set; }
        /// <summary>
        /// EsObligatorio and EsValido are strings rather than booleans, so any test on them must
        /// match the exact text the data holds.
        /// </summary>
        public string EsObligatorio { get; set; }
        public string NombreOriginal { get; set; }
        public string Ruta { get; set; }

        public string EsValido { get; set; }
        public decimal Existe { get; set; }
        public string Observaciones { get; set; }
        /// <summary>
        /// Criterios is not initialized and stays null until assigned.
        /// </summary>
        public List<BonoDocumentoCriterio> Criterios { get; set; }
}
}
