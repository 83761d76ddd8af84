/*
 * Groups the ObservacionDocumento list for one CodPrestacion, CodTipoDocumento and CodEntidad.
 * Observaciones starts null.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class PensionDocumentoObservacion
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public List<ObservacionDocumento> Observaciones { get; set; }
        public decimal CodEntidad { get; set; }
    }
}
