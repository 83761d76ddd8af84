/*
 * Describes one document attached to an auxilio benefit: its type, whether it is required, the
 * stored file, validity and its review criteria.
 */
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class AuxilioDocumento
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string TipoDocumento { get; set; }
        public decimal CodTDocumentoTAuxilio { get; set; }
        public string EsObligatorio { get; set; }
        public string NombreOriginal { get; set; }
        public string Ruta { get; set; }
        public string EsValido { get; set; }
        /// <summary>
        /// A decimal rather than a bool; its meaning comes from the source that fills it.
        /// </summary>
        public decimal Existe { get; set; }
        public string Observaciones { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until assigned.
        /// </summary>
        public List<AuxilioDocumentoCriterio> Criterios { get; set; }
    }
}
