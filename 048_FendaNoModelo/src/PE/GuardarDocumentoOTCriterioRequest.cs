
/*
 * Records one criterion result for a document: prestación, document type and criterion codes, a
 * text CUMPLE value and a numeric phase.
 */
namespace FendaNo.Modelo.PE
{
    public class GuardarDocumentoOTCriterioRequest
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public decimal CODCRITERIODOCUMENTO { get; set; }
        public string CUMPLE { get; set; }
        public decimal FASE { get; set; }
    }
}
