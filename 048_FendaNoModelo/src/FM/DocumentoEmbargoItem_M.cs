/*
 * Pairs one DocumentoEmbargo_MFM with its type as text and a PeticionArchivo_M from the PE
 * namespace.
 */
namespace FendaNo.Modelo.FM
{
    public class DocumentoEmbargoItem_M
    {
        public DocumentoEmbargo_MFM DocumentoEmbargo { get; set; }
        public string TipoDocumentoEmbargo { get; set; }
        public Modelo.PE.PeticionArchivo_M PeticionArchivo { get; set; }
    }
}
