/*
 * Links CODTIPODOCUMENTOORIGINAL to CODTIPODOCUMENTOHOMOLOGO under a CODTIPOBANCO; all three
 * decimals default to 0.
 */
namespace FendaNo.Modelo.FM
{
    public class TipoDocumentoHomologo_MFM
    {
        public decimal CODTIPODOCUMENTOORIGINAL { get; set; }
        public decimal CODTIPODOCUMENTOHOMOLOGO { get; set; }
        public decimal CODTIPOBANCO { get; set; }
    }
}
