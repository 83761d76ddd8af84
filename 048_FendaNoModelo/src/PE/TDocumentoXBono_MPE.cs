/*
 * Own key, a CODTIPODOCUMENTOPRE code and an ESOBLIGATORIO flag stored as a string.
 */
namespace FendaNo.Modelo.PE
{
    public class TDocumentoXBono_MPE
    {
        public decimal CODTDOCXBONO { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public string ESOBLIGATORIO { get; set; }
    }
}
