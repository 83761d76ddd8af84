/*
 * Request keyed by prestación and document-type codes; the response holds one PrestacionDocOT_MPE,
 * which is null until assigned.
 */
namespace FendaNo.Modelo.PE
{
    public class BuscarDocumentoOTRequest
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento{ get;set;}
    }
    public class BuscarDocumentoOTResponse
    {
        public PrestacionDocOT_MPE Modelo { get;set;}
    }
}
