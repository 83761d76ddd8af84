/*
 * Own key, a CODTIPODOCUMENTOPRE code and an ESOBLIGATORIO flag kept as text.
 */
namespace FendaNo.Modelo.PE
{
    public class TDocumentoXTraslado_MPE
    {
        public decimal CODTDOCXTRASLADO { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public string ESOBLIGATORIO { get; set; }
    }
}
