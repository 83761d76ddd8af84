/*
 * Links a CODTIPONOVEDAD to a CODTIPODOCUMENTO, with ESOBLIGATORIO as a string flag and FASE as a
 * decimal.
 */
namespace FendaNo.Modelo.FM
{
    public class TDocumentoXTNovedad_MFM
    {
        public decimal CODTDOCUMENTOXTNOVEDAD { get; set; }
        public decimal CODTIPONOVEDAD { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string ESOBLIGATORIO { get; set; }
        public decimal FASE { get; set; }
    }
}
