/*
 * Request holding a decimal document type code and a document number kept as text.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class UltimaAfiliacionRequest_TO
    {
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
    }
}
