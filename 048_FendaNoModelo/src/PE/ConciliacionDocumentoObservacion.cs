/*
 * Groups the observations on one document type of a conciliation. Each item repeats both codes and
 * adds its own key, text, date and user, the same fields as ConciliacionDocumentoObs_MPE under
 * mixed-case names.
 */
namespace FendaNo.Modelo.PE
{
    public class ConciliacionDocumentoObservacion
    {
        public decimal CodConciliacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public List<ObservacionDocumentoConciliacion> Observaciones { get; set; }
    }
    public class ObservacionDocumentoConciliacion
    {
        public decimal CodConciliacionDocObs { get; set; }
        public decimal CodConciliacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string Observacion { get; set; }
        public DateTime Fecha { get; set; }
        public string Usuario { get; set; }
    }
}
