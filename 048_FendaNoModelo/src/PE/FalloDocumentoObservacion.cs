/*
 * Groups the observations for one document type of one case. Each ObservacionDocumentoFallo
 * repeats both keys, and nothing here checks that they match the parent's keys. The list is null
 * until it is assigned.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class FalloDocumentoObservacion
    {
        public decimal CodPrestacion { get; set; }

        public decimal CodTipoDocumento { get; set; }

        public List<ObservacionDocumentoFallo> Observaciones { get; set; }
    }

    public class ObservacionDocumentoFallo
    {
        public decimal CodFalloDocObs { get; set; }

        public decimal CodPrestacion { get; set; }

        public decimal CodTipoDocumento { get; set; }

        public string Observacion { get; set; }

        public DateTime Fecha { get; set; }

        public string Usuario { get; set; }
    }
}
