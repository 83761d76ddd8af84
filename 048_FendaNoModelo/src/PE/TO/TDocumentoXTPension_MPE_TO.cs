/*
 * Rule row linking a pension type, procedure and document type with an ESOBLIGATORIO string.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class TDocumentoXTPension_MPE_TO
    {
        public decimal CODTDOCUMENTOXTPENSION { get; set; }
        public decimal CODTIPOPENSION { get; set; }
        public decimal CODTIPOTRAMITEPENSION { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public string ESOBLIGATORIO { get; set; }
    }
}
