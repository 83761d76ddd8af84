/*
 * Own key, a CODTIPODOCUMENTOPRE code and an ESOBLIGATORIO flag stored as a string.
 */
namespace FendaNo.Modelo.PE
{
    public class TDocumentoXFallo_MPE
    {
        public decimal CODTDOCXFALLO { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public string ESOBLIGATORIO { get; set; }
    }
}
