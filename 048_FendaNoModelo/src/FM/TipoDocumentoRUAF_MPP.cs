/*
 * Pairs a document type code with its text TIPODOCUMENTO.
 */
namespace FendaNo.Modelo.FM
{
    public partial class TipoDocumentoRUAF_MPP
    {
        public decimal CODTIPODOCUMENTO { get; set; }
        public string TIPODOCUMENTO { get; set; }
    }
}
