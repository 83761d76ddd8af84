/*
 * Holds observation text for one CodPrestacion and CodTipoDocumento pair, with no checks.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class DocumentoObservacionPre_TO
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string Observaciones { get; set; }
    }
}
