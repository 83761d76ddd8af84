namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Documento de pensionado vencido o por vencer, con los correos del pensionado
    /// (ValidarPensionDocumentoPrc).
    /// </summary>
    public class PensionDocumentoVencido_M
    {
        public PensionDocumento_MPP PensionDocumento { get; set; }
        public string Email { get; set; }
        public string EmailPersonal { get; set; }
    }
}
