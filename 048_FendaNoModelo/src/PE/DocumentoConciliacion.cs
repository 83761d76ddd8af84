/*
 * Describes one document type of a conciliation with its stored file, the string flags
 * EsObligatorio and EsValido, a decimal Existe, observations and the CriterioDocumentoCon_M
 * criteria checked for it.
 */
namespace FendaNo.Modelo.PE
{
    public class DocumentoConciliacion
    {
        public decimal CodConciliacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string TipoDocumento { get; set; }
        public string EsObligatorio { get; set; }
        public string NombreOriginal { get; set; }
        public string Ruta { get; set; }
        public string EsValido { get; set; }
        public decimal Existe { get; set; }
        public string Observaciones { get; set; }
        public List<CriterioDocumentoCon_M> Criterios { get; set; }
        public decimal CodTDocumentoXTConciliacion { get; set; }
    }
}
