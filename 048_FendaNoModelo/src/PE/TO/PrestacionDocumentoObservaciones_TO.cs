/*
 * Groups one prestación document with its observation history. PrestacionDocumentoObservaciones_TO
 * pairs a PrestacionDocumento_TO with a list of PrestacionDocumentoObservacion_TO entries, each
 * dated and tied to a user. DocumentoObservacion_TO holds only the keys and text of a single
 * observation. The three document-level types share the key pair CodPrestacionEconomica and
 * CodTipoDocumento.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionDocumentoObservaciones_TO
    {
        public PrestacionDocumentoObservaciones_TO()
        {
            // The list starts empty so callers can add to it or loop over it without a null check;
            // PrestacionDocumento has no default and stays null until set.
            Observaciones = new List<PrestacionDocumentoObservacion_TO>();
        }

        public PrestacionDocumento_TO PrestacionDocumento { get; set; }

        public List<PrestacionDocumentoObservacion_TO> Observaciones { get; set; }
    }

    public class PrestacionDocumento_TO
    {
        public decimal CodPrestacionEconomica { get; set; }

        public decimal CodTipoDocumento { get; set; }

        public string TipoDocumento { get; set; }

        public string EsObligatorio { get; set; }

        public string NombreOriginal { get; set; }

        public string Ruta { get; set; }

        /// <summary>
        /// EsObligatorio and EsValido are strings and Existe is a decimal, so none of them can be
        /// tested as a bool.
        /// </summary>
        public string EsValido { get; set; }

        public decimal Existe { get; set; }

        public string Observaciones { get; set; }
    }

    public class PrestacionDocumentoObservacion_TO
    {
        public decimal CodPrestacionEconomica { get; set; }

        public decimal CodTipoDocumento { get; set; }

        public string Observaciones { get; set; }

        public DateTime Fecha { get; set; }

        public string Usuario { get; set; }
    }

    public class DocumentoObservacion_TO
    {
        public decimal CodPrestacionEconomica { get; set; }

        public decimal CodTipoDocumento { get; set; }

        public string Observaciones { get; set; }
    }
}
