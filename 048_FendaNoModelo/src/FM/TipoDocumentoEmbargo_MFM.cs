/*
 * Lookup-style pair of a decimal code and optional TIPODOCUMENTOEMBARGO text.
 */
namespace FendaNo.Modelo.FM
{
    public class TipoDocumentoEmbargo_MFM
    {
        public decimal CODTIPODOCUMENTOEMBARGO { get; set; }
        public string? TIPODOCUMENTOEMBARGO { get; set; }
    }
}
