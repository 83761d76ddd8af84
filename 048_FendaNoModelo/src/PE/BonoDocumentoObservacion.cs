/*
 * Groups the observation list for one document type of one prestación; Observaciones starts null.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class BonoDocumentoObservacion
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public List<ObservacionDocumentoBono> Observaciones { get; set; }
    }
}
