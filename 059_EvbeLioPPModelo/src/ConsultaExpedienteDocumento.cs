namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Un documento del expediente de la prestación con su archivo en base64 (PensionadoConsultaExpediente).
    /// </summary>
    public class ConsultaExpedienteDocumento
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodDocumento { get; set; }
        public string Nombre { get; set; }
        public string NombreOriginal { get; set; }
        public string Ruta { get; set; }
        public string Archivo { get; set; }
        public string TipoDocumentoPre { get; set; }
    }
}
