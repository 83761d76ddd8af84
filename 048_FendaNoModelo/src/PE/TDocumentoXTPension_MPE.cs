/*
 * Own key, with CODTIPOPENSION, CODTIPOTRAMITEPENSION and CODTIPODOCUMENTOPRE codes and a string
 * ESOBLIGATORIO flag. An optional CODTIPOPENCONVERTIR stays null when unset.
 */
namespace FendaNo.Modelo.PE
{
    public class TDocumentoXTPension_MPE
    {
        public decimal CODTDOCUMENTOXTPENSION { get; set; }
        public decimal CODTIPOPENSION { get; set; }
        public decimal CODTIPOTRAMITEPENSION { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public string ESOBLIGATORIO { get; set; }
        public decimal? CODTIPOPENCONVERTIR { get; set; }
    }
}
