/*
 * Groups one document with its observations. PrestacionDocumento starts null, while Observaciones
 * starts as an empty list.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionDocumentoObservacionesPre_TO
    {
        public PrestacionDocumentoPension_TO PrestacionDocumento { get; set; }
        public List<PrestacionDocObservacion_TO> Observaciones { get; set; } = new List<PrestacionDocObservacion_TO>();
    }
}
