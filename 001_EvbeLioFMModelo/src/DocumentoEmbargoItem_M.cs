namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// A garnishment document with its type name, and the file once downloaded. Same shape as
    /// FendaNo.Modelo.FM.DocumentoEmbargoItem_M, over this side's DocumentoEmbargo_MFM.
    /// </summary>
    public class DocumentoEmbargoItem_M
    {
        public DocumentoEmbargo_MFM DocumentoEmbargo { get; set; }
        public string TipoDocumentoEmbargo { get; set; }
        public FendaNo.Modelo.PE.PeticionArchivo_M PeticionArchivo { get; set; }
    }
}
