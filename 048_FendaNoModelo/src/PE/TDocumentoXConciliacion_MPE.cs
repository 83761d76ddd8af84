/*
 * Own key, a CODTIPODOCUMENTOPRE code and an ESOBLIGATORIO flag kept as text.
 */
namespace FendaNo.Modelo.PE
{
    public class TDocumentoXConciliacion_MPE
    {
        public decimal CODTDOCXCONCILIACION { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public string ESOBLIGATORIO { get; set; }
    }
}
